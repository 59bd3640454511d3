using System;

namespace VelleNix
{
    /// <summary>
    /// Defines the revision of a device model.
    /// </summary>
    public class ModelRevision : IEquatable<ModelRevision>, IComparable<ModelRevision>, IComparable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelRevision"/> class.
        /// </summary>
        /// <param name="major">A positive number defining the major version of the module.</param>
        /// <param name="minor">A positive number defining the minor version of the module.</param>
        /// <param name="letter">The revision letter of the module.</param>
        /// <summary>
        /// Initializes a new instance of the <see cref="ModelRevision"/> class at revision 0.0 with no letter.
        /// </summary>
        internal ModelRevision()
            : this(0, 0, RevisionLetter.None)
        {
        }

        internal ModelRevision(int major, int minor, RevisionLetter letter)
        {
            // No range check is done here. Values outside 0-255 are accepted but truncated by
            // Bytes.
            Major = major;
            Minor = minor;
            Letter = letter;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the major version of the module revision.
        /// </summary>
        /// <value>A positive number defining the major revision of the module.</value>
        public int Major { get; private set; }

        /// <summary>
        /// Gets the minor version of the module revision.
        /// </summary>
        /// <value>A positive number defining the minor revision of the module.</value>
        public int Minor { get; private set; }

        /// <summary>
        /// Gets the revision letter of the module.
        /// </summary>
        /// <value>The revision letter of the module.</value>
        internal RevisionLetter Letter { get; private set; }

        /// <summary>
        /// Iteration of the model within its major revision: the minor revision.
        /// </summary>
        internal int Iteration => Minor;

        #endregion Properties

        internal byte[] Bytes
        {
            get
            {
                // Uses the same order Parse(byte[], int) reads: letter, minor, major. Byte 3 is
                // always 0. Example: 1.4 with a letter value of 2 gives 02 04 01 00.
                var bytes = new byte[4];
                bytes[0] = (byte)Letter;
                bytes[1] = (byte)Minor;
                bytes[2] = (byte)Major;

                return bytes;
            }
        }

        internal static ModelRevision Parse(byte[] data, int ndx)
        {
            // Reads three bytes starting at ndx, so ndx + 2 must lie within data.
            return new ModelRevision(data[ndx + 2], data[ndx + 1], (RevisionLetter)data[ndx]);
        }

        internal static ModelRevision Parse(byte[] revisionBytes)
        {
            return Parse(revisionBytes, 0);
        }

        /// <summary>
        /// Convert a <see cref="System.String"/> to a <see cref="ModelRevision"/>.
        /// </summary>
        /// <param name="revisionString">The <see cref="System.String"/> to convert to a revision.</param>
        /// <returns>A <see cref="ModelRevision"/>.</returns>
        /// <exception cref="System.ArgumentException">Thrown when the provided <see cref="System.String"/> isn't in the correct format.</exception>
        public static ModelRevision Parse(string revisionString)
        {
            // Expects "major.minor.letter", where letter is a RevisionLetter name or numeric
            // value, and fields after the third are ignored. int.Parse throws FormatException for
            // non-numeric parts, and Enum.Parse throws ArgumentException for an unknown letter,
            // matching case-sensitively.
            var fields = revisionString.Split('.');
            if (fields.Length < 3)
                throw new ArgumentException();

            var major = int.Parse(fields[0]);
            var minor = int.Parse(fields[1]);
            var letter = (RevisionLetter)Enum.Parse(typeof(RevisionLetter), fields[2]);

            return new ModelRevision(major, minor, letter);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Only Major and Minor are used, matching ==, which ignores Letter.
            return (Major) ^ ((Minor) << 8);
        }

        /// <summary>
        /// Determines whether the specified object instances are considered equal.
        /// </summary>
        /// <param name="obj">The object instance to compare.</param>
        /// <returns>true if the objects are considered equal; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as ModelRevision);
        }

        #region Comparisons

        /// <summary>
        /// Determines whether the first specified object is equal to the second specified object instance.
        /// </summary>
        /// <param name="s1">The first object to compare.</param>
        /// <param name="s2">The second object to compare.</param>
        /// <returns>true if s1 and s2 are equal; otherwise, false.</returns>
        public static bool operator ==(ModelRevision s1, ModelRevision s2)
        {
            // Casting to object gives reference comparison and avoids recursing into this
            // operator. This step also makes two nulls equal.
            if (((object)s1) == ((object)s2))
                return true;

            if ((object)s1 == null)
                return false;
            else if ((object)s2 == null)
                return false;

            // Only Major and Minor are compared, so revisions differing only in Letter are equal.
            if(s1.Major == s2.Major)
                if (s1.Minor == s2.Minor)
                    return true;

            return false;



        }

        /// <summary>
        /// Determines whether the first specified object is not equal to the second specified object instance.
        /// </summary>
        /// <param name="s1">The first object to compare.</param>
        /// <param name="s2">The second object to compare.</param>
        /// <returns>true if s1 and s2 are not equal; otherwise, false.</returns>
        public static bool operator !=(ModelRevision s1, ModelRevision s2)
        {
            return !(s1 == s2);
        }

        /// <summary>
        /// Determines whether the first specified object is greater than the second specified object instance.
        /// </summary>
        /// <param name="s1">The first object to compare.</param>
        /// <param name="s2">The second object to compare.</param>
        /// <returns>true if s1 is greater than s2; otherwise, false.</returns>
        public static bool operator >(ModelRevision s1, ModelRevision s2)
        {
            // Orders by Major, then Minor. Letter is ignored, so equal major and minor give false.
            // Both arguments must be non-null.
            if (s1.Major > s2.Major)
                return true;
            else if (s1.Major < s2.Major)
                return false;

            if (s1.Minor > s2.Minor)
                return true;
            else if (s1.Minor < s2.Minor)
                return false;

            return false;
        }

        /// <summary>
        /// Determines whether the first specified object is less than the second specified object instance.
        /// </summary>
        /// <param name="s1">The first object to compare.</param>
        /// <param name="s2">The second object to compare.</param>
        /// <returns>true if s1 is less than s2; otherwise, false.</returns>
        public static bool operator <(ModelRevision s1, ModelRevision s2)
        {
            // Defined through > with the arguments swapped, so it keeps the same ordering and null
            // rules.
            return s2 > s1;
        }

        /// <summary>
        /// Determines whether the first specified object is greater than or equal to the second specified 
        /// object instance.
        /// </summary>
        /// <param name="s1">The first object to compare.</param>
        /// <param name="s2">The second object to compare.</param>
        /// <returns>true if s1 is greater than or equal to s2; otherwise, false.</returns>
        public static bool operator >=(ModelRevision s1, ModelRevision s2)
        {
            // A null argument throws inside > before == is reached.
            if (s1 > s2)
                return true;

            return s1 == s2 ? true : false;
        }

        /// <summary>
        /// Determines whether the first specified object is less than or equal to the second specified 
        /// object instance.
        /// </summary>
        /// <param name="s1">The first object to compare.</param>
        /// <param name="s2">The second object to compare.</param>
        /// <returns>true if s1 is less than or equal to s2; otherwise, false.</returns>
        public static bool operator <=(ModelRevision s1, ModelRevision s2)
        {
            if (s1 < s2)
                return true;

            return s1 == s2 ? true : false;
        }

        /// <summary>
        /// Indicates whether the current object is equal to a different instance of the object.
        /// </summary>
        /// <param name="other">The other instance of the object to compare with.</param>
        /// <returns>true if this instance equals the other; otherwise, false.</returns>
        public bool Equals(ModelRevision other)
        {
            // other == null calls the overloaded operator, which handles null through its object
            // casts.
            return other == null ? false : this == other;
        }

        /// <summary>
        /// Compares the current instance with another.
        /// </summary>
        /// <param name="other">The other instance of the object to compare with.</param>
        /// <returns>-1 if this instance is less than a different instance; 0 if they are equal; 
        /// 1 if this is greater than a different instance.</returns>
        public int CompareTo(ModelRevision other)
        {
            // A null other returns -1. Because > and < ignore Letter, this returns 0 exactly when
            // == is true.
            return other == null ? -1 : this > other ? 1 : this < other ? -1 : 0;
        }

        /// <summary>
        /// Compares the current instance with another.
        /// </summary>
        /// <param name="obj">The other instance of the object to compare with.</param>
        /// <returns>-1 if this instance is less than a different instance; 0 if they are equal; 
        /// 1 if this is greater than a different instance.</returns>
        public int CompareTo(object obj)
        {
            // Any object that is not a ModelRevision becomes null and returns -1 instead of
            // throwing.
            return CompareTo(obj as ModelRevision);
        }

        #endregion Comparisons

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            // Letter prints as its enum name, so the output parses back with Parse(string). A
            // Letter value with no name prints as a number, which Enum.Parse also accepts.
            return string.Format("{0}.{1}.{2}", Major, Minor, Letter);
        }
    }
}
