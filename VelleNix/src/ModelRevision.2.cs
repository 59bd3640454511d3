/*
 * Holds a device revision as major, minor and a RevisionLetter, and converts it to and from a byte
 * layout and a dotted "major.minor.letter" string. Equality and all comparison operators look only
 * at Major and Minor, so two revisions differing only in Letter are equal and compare as 0.
 * Equals, the operators and CompareTo are built on top of == and >, so changing either alters
 * every comparison.
 */
using System;

namespace VelleNix
{
    public class ModelRevision : IEquatable<ModelRevision>, IComparable<ModelRevision>, IComparable
    {
        private int major;
        private int minor;
        private RevisionLetter letter;

        internal ModelRevision(int major, int minor, RevisionLetter letter)
        {
            Major = major;
            Minor = minor;
            Letter = letter;
        }

        public int Major
        {
            get
            {
                return major;
            }
            private set
            {
                major = value;
            }
        }

        public int Minor
        {
            get
            {
                return minor;
            }
            private set
            {
                minor = value;
            }
        }

        internal RevisionLetter Letter
        {
            get
            {
                return letter;
            }
            private set
            {
                letter = value;
            }
        }

        internal byte[] Bytes
        {
            get
            {
                // The fourth byte is always left zero; Parse reads only the first three from the
                // start offset.
                byte[] modelRevision = new byte[4];
                modelRevision[0] = (byte)Letter;
                modelRevision[1] = (byte)Minor;
                modelRevision[2] = (byte)Major;

                return modelRevision;
            }
        }

        internal static ModelRevision Parse(byte[] bytes, int start)
        {
            // Inverse of Bytes: letter at start, minor at start+1, major at start+2; the array
            // must hold at least start+3 bytes.
            return new ModelRevision((int)bytes[start + 2], (int)bytes[start + 1], (RevisionLetter)bytes[start]);
        }

        internal static ModelRevision Parse(byte[] bytes)
        {
            return Parse(bytes, 0);
        }

        public static ModelRevision Parse(string revisionString)
        {
            // At least three dot-separated parts are required and any extra parts are ignored;
            // "2.5." followed by a RevisionLetter member name gives major 2, minor 5.
            string[] versionParts = revisionString.Split('.');
            if (versionParts.Length < 3)
            {
                throw new ArgumentException();
            }
            int major = Int32.Parse(versionParts[0]);
            int minor = Int32.Parse(versionParts[1]);
            // Enum.Parse accepts a member name or its numeric value and throws if neither matches.
            RevisionLetter letter = (RevisionLetter)Enum.Parse(typeof(RevisionLetter), versionParts[2]);
            return new ModelRevision(major, minor, letter);
        }

        public override int GetHashCode()
        {
            // Combines Major with Minor weighted by Letter's numeric value.
            return (Major ^ (Minor * (int)Letter));
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ModelRevision);
        }

        public static bool operator ==(ModelRevision s1, ModelRevision s2)
        {
            // Same reference, including both null, counts as equal before any field is read.
            if (ReferenceEquals(s1, s2))
                return true;
            if (ReferenceEquals(s1, null) || ReferenceEquals(s2, null))
                return false;

            return s1.Major == s2.Major && s1.Minor == s2.Minor;
        }

        public static bool operator !=(ModelRevision s1, ModelRevision s2)
        {
            return !(s1 == s2);
        }

        public static bool operator >(ModelRevision s1, ModelRevision s2)
        {
            // Greater when Major is higher, or when Major is equal and Minor is higher: 3.0 > 2.9
            // and 2.5 > 2.3, but 2.5 > 2.5 is false.
            if (s1.Major > s2.Major)
            {
                return true;
            }
            if (s1.Major >= s2.Major)
            {
                return s1.Minor > s2.Minor;
            }
            return false;
        }

        public static bool operator <(ModelRevision s1, ModelRevision s2)
        {
            // Less-than is defined by swapping the operands of >.
            return s2 > s1;
        }

        public static bool operator >=(ModelRevision s1, ModelRevision s2)
        {
            if (s1 > s2)
                return true;
            return s1 == s2;
        }

        public static bool operator <=(ModelRevision s1, ModelRevision s2)
        {
            if (s1 < s2)
                return true;
            return s1 == s2;
        }

        public bool Equals(ModelRevision other)
        {
            // This null test goes through the overloaded ==, which handles null by reference
            // check.
            if (other == null)
            {
                return false;
            }
            return this == other;
        }

        public int CompareTo(ModelRevision other)
        {
            if (other == null)
            {
                // A null other yields -1 here.
                return -1;
            }
            if (this > other)
            {
                return 1;
            }
            if (this < other)
            {
                return -1;
            }
            return 0;
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as ModelRevision);
        }

        public override string ToString()
        {
            // Formats Major, Minor and Letter with a format string obtained from
            // EncodedStrings.Decode.
            return String.Format(EncodedStrings.Decode(379502915), Major, Minor, Letter);
        }
    }
}
