/*
 * Array helpers: logging an int array, counting elements equal to a value, and filling an array by
 * repeating a value or pattern with doubling copies.
 */
using System;
using System.Linq;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Mdl.CaltaRex;
using UnityEngine;

namespace Assets.Scripts.Common.Extensions
{
    public static class ArrayExtensions
    {
        public static void PrintArray(this int[] target)
        {
            string cadena = "";
            if (target==null)
            {
                return;
            }
            foreach (var item in target)
            {
                cadena = cadena + item + ",";
            }
            if (cadena.Length > 0)
            {
                cadena = cadena.Substring(0, cadena.Length - 1);
            }
        }

        public static int GetItemCount<T>(this T[] array, T find)  where T:struct, IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            // Matches use Equals, so numeric structs compare by value; an empty array gives 0.
            return array.Where(x => x.Equals(find)).Count();
        }

        public static void ArrayFill<T>(this T[] arrayToFill, T fillValue)
        {
            // Wraps the value in a one-element pattern, so arrayToFill needs at least two elements
            // or the overload below throws.
            ArrayFill<T>(arrayToFill, new T[]{fillValue});
        }
        public static void ArrayFill<T>(this T[] arrayToFill, T[] fillValue)
        {
            // The pattern must be strictly shorter than the target.
            if (fillValue.Length >= arrayToFill.Length)
            {
                throw new ArgumentException("fillValue array length must be smaller than length of arrayToFill");
            }

            // Set the initial array value
            Array.Copy(fillValue, arrayToFill, fillValue.Length);

            int arrayToFillHalfLength = arrayToFill.Length / 2;
            // Each pass copies the already filled prefix right after itself, doubling it. Example
            // with length 10 and pattern [7]: i=1 copies 1, i=2 copies 2 and i=4 copies 4. At i=8,
            // which is over the half of 5, only 10-8=2 are copied, and then i=16 ends the loop.
            for (int i = fillValue.Length; i < arrayToFill.Length; i *= 2)
            {
                int copyLength = i;
                if (i > arrayToFillHalfLength)
                {
                    copyLength = arrayToFill.Length - i;
                }

                Array.Copy(arrayToFill, 0, arrayToFill, i, copyLength);
            }
        }

      
    }
}
