/*
 * Empty MonoBehaviour; adding it to an object adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using TgPromotionPageLoader;
using EVLATO.Internal;
 
public class TGMenu : MonoBehaviour 
{
}
