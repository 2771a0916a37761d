/*
 * Loads ad settings and starts the ads SDK in Awake.
 */
using UnityEngine;

namespace AdMobWrapper
{
    public class AdMobPreload : MonoBehaviour
    {
        void Awake()
        {
            AdMobWrapperClass.LoadDataFromFile();
        }
    }
}
