/*
 * ScriptableObject asset holding the wheel's slot entries, which Luckyspin indexes by slot for
 * type, value, icon and probability range.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenuAttribute(fileName = "DataSpin", menuName = "Lucky spin data/DataSpin", order = 1)]
public class LuckyspinData : ScriptableObject
{
    public Data[] SpinDatas;

    public LuckyspinData(LuckyspinData oldData)
    {
        SpinDatas = new Data[oldData.SpinDatas.Length];
        for (int i = 0; i < oldData.SpinDatas.Length; i++)
        {


            SpinDatas[i] = oldData.SpinDatas[i];
        }

    }
}
