// Stand-in for the anti-indulgence (age check) SDK: no real-name service here, so the player stays unverified and may spend nothing.
using System;

public enum AgeType { None, Child0_8, Child8_16, Child16_18, Adult }

public enum LimitTyep { Normal, Middle, SignTime, Translate, Refuse }

public enum AntiIndulgenceState { None, StartTips, TimeOut, GetOut, OnNightWarning, FullTime }

public class AntiIndulgence_SDK
{
    public static AntiIndulgence_SDK Instance { get; } = new AntiIndulgence_SDK();

    public void OnLoad(Action callback)
    {
        callback?.Invoke();
    }

    public LimitTyep OnCostMoney(int money)
    {
        return LimitTyep.Refuse;
    }

    public int GetMaxSignTimeChargeCount() { return 0; }

    public int GetMaxCumulativeChargeCount() { return 0; }
}
