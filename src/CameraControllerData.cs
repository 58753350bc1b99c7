/*
 * Asset holding an array of AttackType values, edited through the EnumFlag attribute, with its
 * asset path kept in a static field.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CameraControllerData", menuName = "Datas/CameraControllerData")]
public class CameraControllerData : ScriptableObject
{
    public static string path = "Datas/CameraControllerData";

    [EnumFlag]
    public AttackType[] AttackTypes;
}
