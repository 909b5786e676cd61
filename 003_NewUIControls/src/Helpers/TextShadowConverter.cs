/*
 * Type converter for TextShadowProvider values in the property grid. It renders a one-line summary
 * string and exposes the provider's sub-properties for expansion, except when the provider reports
 * IsDefault, where no sub-properties are listed.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace NewUIControls.Helpers
{
    class TextShadowConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(TextShadowProvider))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var val = value as TextShadowProvider;
            // Summary text lists color, offset and opacity when UseShadow is true and reads
            // "Without shadow" otherwise; other targets or values fall to the base converter.
            if (destinationType == typeof(string) && val != null)
            {
                var str = val.UseShadow
                        ? string.Format("{0}, Offset: {1}, shadow opaque: {2}", val.ShadowColor, val.ShadowOffset,
                                        val.ShadowOpaque)
                        : "Without shadow";
                return str;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var property = base.GetProperties(context, value, attributes);
            var val = value as TextShadowProvider;
            if (val != null)
            {
                // An empty collection makes the grid show the value without an expand button.
                if (val.IsDefault)
                {
                    // A new empty collection, since the base one may be read-only.
                    property = new PropertyDescriptorCollection(null);
                }
            }
            return property;
        }
    }
}
