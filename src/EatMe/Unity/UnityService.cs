/*
 * Sets the application's target frame rate to 30 on Awake.
 */
using UnityEngine;

namespace EatMe.Unity
{
    public class UnityService : MonoBehaviour
    {
        void Awake()
        {
            Application.targetFrameRate = 30;
        }
    }
}
