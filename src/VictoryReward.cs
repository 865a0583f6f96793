/*
 * Declares an empty component with no fields or behavior.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using TheAnswer;

public class VictoryReward : MonoBehaviour
{
}
