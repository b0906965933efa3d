using System;

/// <summary>
/// Scoring of a chip: what its +score animation is shown for.
/// </summary>
[Serializable]
public class ChipLogic {
    public DestroyByWho scoreShownFor = DestroyByWho.None;

    public void SetScoreForShow(DestroyByWho who) {
        scoreShownFor = who;
    }
}
