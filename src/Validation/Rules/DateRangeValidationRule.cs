/*
 * Checks that a DateTime input lies within an inclusive range, where either bound may be left
 * unset.
 */
using System;
using Windows.UI.Xaml;


namespace Ellaza.Framework.Common.Validation.Rules
{
    public class DateRangeValidationRule : ValidationRule
    {
        public DateTime? MaxDate
        {
            get { return (DateTime?)GetValue(MaxDateProperty); }
            set { SetValue(MaxDateProperty, value); }
        }
        public static readonly DependencyProperty MaxDateProperty = DependencyProperty.Register("MaxDate", typeof(DateTime?), typeof(ValidationRule), new PropertyMetadata(null));

        public DateTime? MinDate
        {
            get { return (DateTime?)GetValue(MinDateProperty); }
            set { SetValue(MinDateProperty, value); }
        }
        public static readonly DependencyProperty MinDateProperty = DependencyProperty.Register("MinDate", typeof(DateTime?), typeof(ValidationRule), new PropertyMetadata(null));


        public override bool Validate(object input)
        {
            // Inputs that are not DateTime, including null, fall through to false.
            if(input is DateTime)
            { 
                DateTime inputDate = Convert.ToDateTime(input);
                if (MaxDate != null && MinDate != null)
                {
                    // A CompareTo result below 1 means the input is on or before MaxDate, so both
                    // bounds are inclusive.
                    return inputDate.CompareTo(MaxDate.Value) < 1
                        && inputDate.CompareTo(MinDate.Value) >= 0;
                }
                else if (MaxDate != null)
                {
                    return inputDate.CompareTo(MaxDate.Value) < 1;
                }
                else if (MinDate != null)
                {
                    return inputDate.CompareTo(MinDate.Value) >= 0;
                }
            }
            // This is also reached when the input is a DateTime but neither MaxDate nor MinDate is
            // set, so the rule then rejects every input.
            return false;
        }
    }
}
