// Stand-in for DOTween's option enums (DG.Tweening): LoopType, PathMode, ScrambleMode, AxisConstraint.
namespace DG.Tweening
{
    /// <summary>Restart jumps back to the start at each loop; Yoyo plays every other loop backwards.</summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>Only orients a path follower, which no caller asks for.</summary>
    public enum PathMode { Full3D, TopDown2D }

    /// <summary>Numerals shows random digits where DOText has not written its end text yet.</summary>
    public enum ScrambleMode { None, Numerals }

    public enum AxisConstraint { None }
}
