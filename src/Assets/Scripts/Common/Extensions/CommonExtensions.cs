/*
 * Parses a string into enum T by member name, ignoring case; Enum.Parse throws for a name that is
 * not a member.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Common.Extensions
{
    public static class CommonExtensions
    {
        public static T ParseEnum<T>(this string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
