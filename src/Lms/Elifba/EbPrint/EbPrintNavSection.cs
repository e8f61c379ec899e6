/*
 * Holds the print and save buttons of the print page header.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lms.Elifba.EbPrint
{
    public class EbPrintNavSection : MonoBehaviour
    {
        public Button printBtn, saveBtn;
    }
}
