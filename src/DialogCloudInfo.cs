/*
 * Holds one page of a dialog cloud: its text, empty by default, and an optional image object.
 */
using UnityEngine;

public class DialogCloudInfo
{
    public string Message	= string.Empty;
	public GameObject ImageSprite = null;
}
