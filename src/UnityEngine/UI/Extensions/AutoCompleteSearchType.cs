/*
 * Autocomplete search strategy: ArraySort or Linq.
 */
using UnityEngine.UI;
namespace UnityEngine.UI.Extensions
{
    public enum AutoCompleteSearchType { ArraySort, Linq }


}
