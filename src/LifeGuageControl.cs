/*
 * Mirrors the player's hit points on a slider each frame. The slider runs from zero up to the
 * player's default hit points.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifeGuageControl : MonoBehaviour
{
    [SerializeField]GameObject player;

    PlayerControl playerControl;
    Slider slider;
    private void Awake()
    {
        playerControl = player.GetComponent<PlayerControl>();

        slider = gameObject.GetComponent<Slider>();
    }
    private void Start()
    {
        // The maximum is read only once, so later changes to DefaultHitPoint do not rescale the
        // slider.
        slider.maxValue = playerControl.DefaultHitPoint;
        slider.minValue = 0;
    }
    private void Update()
    {
        slider.value = playerControl.HitPoint;
    }
}
