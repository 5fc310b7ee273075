// Stand-in for the standard assets' blur image effect: nothing is rendered, it is only on or off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
    }
}
