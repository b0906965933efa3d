/*
 * Marks an anchor object: its position places a cloud, and its direction selects the cloud
 * template.
 */
using UnityEngine;

public class DialogObjectAttributes : MonoBehaviour
{
    public DialogCloudDirection CloudDirection;
}
