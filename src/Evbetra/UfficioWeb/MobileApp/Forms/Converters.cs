/*
 * Turns bound values into colours, booleans or durations for Xamarin.Forms bindings. Each
 * converter reads the value through its string form with int.TryParse, which leaves 0 when parsing
 * fails, so non-numeric input counts as zero. Only MinutiConverter converts back; the others throw
 * in ConvertBack, so they suit one-way bindings only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    public class BackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int i = 0;
            // Maps an integer status code to a background colour: 0 white, 1 green, -1 red, -3
            // light green; -2 and any other number both give gray.
            int.TryParse(value.ToString(), out i);

            switch (i)
            {
                case 0:
                    return Color.White;
                case 1:
                    return Color.Green;
                case -1:
                    return Color.Red;
                case -2:
                    return Color.Gray;
                case -3:
                    return Color.LightGreen;
                default:
                    return Color.Gray;

            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    //talvolta le attività hanno tempi vuoti oppure 0
    //nella gui farli apparire in grigio
    public class ZerovalueColorConverter : IValueConverter
    {
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int i = 0;
            // Empty or zero times give gray text and anything else black; a value such as "abc"
            // also fails to parse and shows gray.
            int.TryParse(value.ToString(), out i);
            if (i == 0)
            {
                return Color.Gray;
            }
            return Color.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    public class IntBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int i = 0;
            int i2 = 0;
            int.TryParse(value.ToString(), out i);
            // The expected number comes from the binding's ConverterParameter; value 2 with
            // parameter "2" gives true, value 3 gives false.
            int.TryParse(parameter.ToString(), out i2);

            return (i == i2);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class IntPositiveConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int i = 0;
            int.TryParse(value.ToString(), out i);

            // Negative, zero and unparseable values all give false.
            return (i > 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class MinutiConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int i = 0;
            int.TryParse(value.ToString(), out i);

            // Whole minutes become a TimeSpan, so 90 gives 1:30:00.
            return TimeSpan.FromMinutes(i);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns TotalMinutes as a double, so a 1:30:00 span gives 90.0 and fractions of a
            // minute are kept.
            return ((TimeSpan)value).TotalMinutes;
        }
    }
}
