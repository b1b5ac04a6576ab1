/*
 * Value type holding four corner radii in the order top-left, top-right, bottom-right,
 * bottom-left, with equality and hashing done corner by corner. A value can come from the
 * constructors, from an implicit conversion of a double or a Size, or from text through
 * CornerRadiusConverter. The TypeConverter attribute attaches that converter so XAML attribute
 * text can become a CornerRadius. The converter accepts one, two or four comma-separated numbers
 * and passes them to the matching constructor.
 */
using System;
using Xamarin.Forms;

namespace MobileApp.Controls
{
    [TypeConverter(typeof(CornerRadiusConverter))]
    public struct CornerRadius
    {
        public double TopLeft { get; set; }
        public double TopRight { get; set; }
        public double BottomRight { get; set; }
        public double BottomLeft { get; set; }
        /// <summary>
        /// Sum of the top-left and bottom-right radii; for new CornerRadius(4, 8) it is 4 + 4 = 8.
        /// </summary>
        public double HorizontalThickness { get { return TopLeft + BottomRight; } }

        public CornerRadius(double uniformSize)
            : this(uniformSize, uniformSize, uniformSize, uniformSize)
        { }

        /// <summary>
        /// Diagonal corners share a value: horizontalSize goes to top-left and bottom-right, and
        /// verticalSize goes to top-right and bottom-left.
        /// </summary>
        public CornerRadius(double horizontalSize, double verticalSize)
            : this(horizontalSize, verticalSize, horizontalSize, verticalSize)
        { }

        /// <summary>
        /// Chains to the parameterless constructor so that every auto-property backing field of the
        /// struct is assigned before the setters run.
        /// </summary>
        public CornerRadius(double tl, double tr, double br, double bl) : this()
        {
            TopLeft = tl;
            TopRight = tr;
            BottomRight = br;
            BottomLeft = bl;
        }

        /// <summary>
        /// Width fills top-left and bottom-right and Height fills the other two, the same mapping
        /// as the two-value constructor; a Size of 10 by 20 gives 10, 20, 10, 20.
        /// </summary>
        public static implicit operator CornerRadius(Size size)
        {
            return new CornerRadius(size.Width, size.Height, size.Width, size.Height);
        }

        public static implicit operator CornerRadius(double uniformSize)
        {
            return new CornerRadius(uniformSize);
        }

        private bool Equals(CornerRadius other)
        {
            // Compares each corner with double.Equals, so values must match exactly, and two NaN
            // corners count as equal.
            return TopLeft.Equals(other.TopLeft) && TopRight.Equals(other.TopRight) && BottomRight.Equals(other.BottomRight) && BottomLeft.Equals(other.BottomLeft);
        }

        public static bool operator ==(CornerRadius left, CornerRadius right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(CornerRadius left, CornerRadius right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// Mixes the four corner hashes with multiply-by-397 and XOR, in the same order that Equals
        /// compares them; unchecked lets the multiplication wrap around instead of throwing on
        /// overflow.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = TopLeft.GetHashCode();
                hashCode = (hashCode * 397) ^ TopRight.GetHashCode();
                hashCode = (hashCode * 397) ^ BottomRight.GetHashCode();
                hashCode = (hashCode * 397) ^ BottomLeft.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Only a boxed CornerRadius can compare equal; null or any other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            return obj is CornerRadius && Equals((CornerRadius)obj);
        }
    }

    public class CornerRadiusConverter : TypeConverter
    {
        public override bool CanConvertFrom(Type sourceType)
        {
            if (sourceType == null)
                throw new ArgumentNullException("sourceType");

            // Only strings are convertible, and a null type throws ArgumentNullException.
            return sourceType == typeof(string);
        }

        /// <summary>
        /// Null text converts to null. Any other text is split on commas, and each part is parsed
        /// with the invariant culture and NumberStyles.Number, which allows surrounding spaces, a
        /// sign and a '.' decimal point. "6" gives 6 on every corner, "4, 8" gives 4, 8, 4, 8, and
        /// "1,2,3,4" gives top-left 1, top-right 2, bottom-right 3, bottom-left 4.
        /// </summary>
        public override object ConvertFromInvariantString(string text)
        {
            if (text == null)
                return null;

            if (text != null)
            {
                string[] parts = text.Split(',');
                switch (parts.Length)
                {
                    case 1:
                        double uniformSize;

                        if (double.TryParse(parts[0], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out uniformSize))
                        {
                            return new CornerRadius(uniformSize);
                        }
                        break;
                    case 2:
                        double horizontalSize;
                        double verticalSize;

                        if (double.TryParse(parts[0], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out horizontalSize) && double.TryParse(parts[1], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out verticalSize))
                        {
                            return new CornerRadius(horizontalSize, verticalSize);
                        }
                        break;
                    case 4:
                        double tl;
                        double tr;
                        double br;
                        double bl;

                        if (double.TryParse(parts[0], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out tl) && double.TryParse(parts[1], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out tr) && double.TryParse(parts[2], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out br) && double.TryParse(parts[3], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out bl))
                        {
                            return new CornerRadius(tl, tr, br, bl);
                        }
                        break;
                }
            }

            // Reached for three parts, for more than four parts, or when any part fails to parse,
            // as in "4,x".
            throw new InvalidOperationException(string.Format("Cannot convert \"{0}\" into {1}", text, typeof(CornerRadius)));
        }
    }
}
