// Stand-in for UnityEngine.Hash128 (Unity engine): a 128-bit value parsed from and printed as 32 hex digits.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Hash128 : IComparable<Hash128>, IEquatable<Hash128>
    {
        private ulong m_Hi;
        private ulong m_Lo;

        public Hash128(ulong u64_0, ulong u64_1)
        {
            m_Hi = u64_0;
            m_Lo = u64_1;
        }

        public bool isValid => m_Hi != 0 || m_Lo != 0;

        public static Hash128 Parse(string hashString)
        {
            ulong hi = 0, lo = 0;
            if (hashString != null && hashString.Length <= 32)
            {
                for (int i = 0; i < 32; i++)
                {
                    int digit = 0;
                    if (i < hashString.Length)
                    {
                        digit = HexValue(hashString[i]);
                        if (digit < 0) return new Hash128();
                    }
                    if (i < 16) hi = (hi << 4) | (uint)digit;
                    else lo = (lo << 4) | (uint)digit;
                }
            }
            return new Hash128(hi, lo);
        }

        private static int HexValue(char c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            return -1;
        }

        public override string ToString() => m_Hi.ToString("x16") + m_Lo.ToString("x16");

        public int CompareTo(Hash128 other)
        {
            int c = m_Hi.CompareTo(other.m_Hi);
            return c != 0 ? c : m_Lo.CompareTo(other.m_Lo);
        }

        public bool Equals(Hash128 other) => m_Hi == other.m_Hi && m_Lo == other.m_Lo;
        public override bool Equals(object obj) => obj is Hash128 h && Equals(h);
        public override int GetHashCode() => m_Hi.GetHashCode() ^ (m_Lo.GetHashCode() * 397);

        public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);
        public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);
        public static bool operator <(Hash128 a, Hash128 b) => a.CompareTo(b) < 0;
        public static bool operator >(Hash128 a, Hash128 b) => a.CompareTo(b) > 0;
    }
}
