/*
 * Declares an empty MonoBehaviour with no fields, methods or Unity message handlers.
 */
using UnityEngine;



namespace Assets.Scripts.Common.CommonUI.UIComps.SmAccordion
{
    public class SmAccordionTest : MonoBehaviour
    {

    }
}
