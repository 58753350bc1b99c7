using System;
using UnityEngine;

/// <summary>
/// One slot of the lucky wheel: Value of Type, shown with SpItem. A roll of 0 to 99 picks the
/// first slot with ProbabilityMin &lt;= roll &lt; ProbabilityMax.
/// </summary>
[Serializable]
public class Data
{
    public string Species;
    public TypeItemSpin Type;
    public int Value;
    public Sprite SpItem;
    public int ProbabilityMin;
    public int ProbabilityMax;
}
