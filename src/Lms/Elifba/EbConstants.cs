/*
 * Declares an empty public class that holds no members.
 */
using UnityEngine;
namespace Lms.Elifba
{
    public class EbConstants
    {
       
    }
}
