/*
 * Stores a screen rectangle as four XML attributes. It compares by value through both Equals and
 * ==, and its hash code is consistent with that equality.
 */
using System.Xml.Serialization;

namespace LORRIRIA.UsageStatistics
{
	public class ScreenBounds
	{

		[XmlAttribute("X")]
		public int X { get; set; }

		[XmlAttribute("Y")]
		public int Y { get; set; }

		[XmlAttribute("Width")]
		public int Width { get; set; }

		[XmlAttribute("Height")]
		public int Height { get; set; }

		public static ScreenBounds FromRectangle(System.Drawing.Rectangle rect)
		{
			return new ScreenBounds
			{
				X = rect.X,
				Y = rect.Y,
				Width = rect.Width,
				Height = rect.Height
			};
		}

		/// <summary>
		/// Returns false for null or any other type. Otherwise all four fields must match.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is ScreenBounds)) return false;
			var other = (ScreenBounds)obj;
			return (other.X == X && other.Y == Y && other.Width == Width && other.Height == Height);
		}

		public static bool operator ==(ScreenBounds left, ScreenBounds right)
		{
			// Reference checks come first: two nulls are equal, and one null is unequal.
			if (ReferenceEquals(left, right)) return true;
			if (ReferenceEquals(left, null) || ReferenceEquals(right, null)) return false;
			return left.X == right.X && left.Y == right.Y && left.Width == right.Width && left.Height == right.Height;
		}

		public static bool operator !=(ScreenBounds left, ScreenBounds right)
		{
			return !(left == right);
		}

		public override int GetHashCode()
		{
			// Each field is shifted by a different amount before XOR, so swapped values hash
			// differently. For example, X=1 gives 1, while Y=1 gives 8192.
			return (X) ^ ((Y << 13) | (Y >> 19)) ^ ((Width << 26) | (Width >> 6)) ^ ((Height << 7) | (Height >> 25));
		}
	}
}
