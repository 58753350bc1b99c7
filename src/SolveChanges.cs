/*
 * MonoBehaviour that totals a list of property changes by TypeBase category and combines the
 * totals into one final value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class SolveChanges : MonoBehaviour
{
    public class PropertyChange
    {
        public int ID;
        public TypeBase Type;
        public int Value;
    }

    public List<PropertyChange>Properties;
    private float totalBaseValue;
    private float totalBaseMulti;
    private float totalAddValue;
    private float totalAddMulti;
    private float totalQueueValue;
    private float totalQueueMulti;
    private float finalValue;

    /// <summary>
    /// Recomputes every total from scratch, so it has to run again after Properties changes.
    /// finalValue is a plain sum of all six totals, the multiplier categories included: a BaseValue
    /// of 10 and a BaseMulti of 5 give 15. An empty list gives 0.
    /// </summary>
    public void UpdateValue()
    {
        totalBaseValue = Properties.Where(p => p.Type == TypeBase.BaseValue).Sum(p => p.Value);
        totalBaseMulti = Properties.Where(p => p.Type == TypeBase.BaseMulti).Sum(p => p.Value);
        totalAddValue = Properties.Where(p => p.Type == TypeBase.AddValue).Sum(p => p.Value);
        totalAddMulti = Properties.Where(p => p.Type == TypeBase.AddMulti).Sum(p => p.Value);
        totalQueueValue = Properties.Where(p => p.Type == TypeBase.QueueValue).Sum(p => p.Value);
        totalQueueMulti = Properties.Where(p => p.Type == TypeBase.QueueMulti).Sum(p => p.Value);
        finalValue = (totalBaseValue + totalBaseMulti + totalAddValue + totalAddMulti + totalQueueMulti + totalQueueValue);
    }

    public void AddValue(RNGBuffType type)
    {

    }
    public void RemoveValue(int ID)
    {

    }

    public void ChangeValue()
    {

    }

    public void ClearValue()
    {
        
    }

}
