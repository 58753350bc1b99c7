/*
 * Serializable record holding one public integer per named achievement, with no logic of its own.
 */
using System;

[Serializable]
public class Achievement
{
    public int Gosugamer;
    public int Collector;
    public int UnlockLevel;
    public int DailyLogin;
    public int LuckyWheel;
    public int PowerLevling;
    public int SatisfiedCustomer;
    public int HeadHunter;
    public int TheSuvivor;
    public int Executor;
    public int Zenlevior;
}
