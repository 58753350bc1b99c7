/*
 * Holds inspector references to a reset button and a time label; Start and Tick have empty bodies.
 */
using DG.Tweening;
using Sydelio;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MissionWeek : MonoBehaviour
{
    [SerializeField] private Button resetEvent;
    [SerializeField]
    private TextMeshProUGUI timeLeft;
   

    void Start()
    {
       
    }

    void Tick()
    {
    }
}
