/*
 * Models one threshold in a doubly linked chain, with a value from 0 to 128 and the WPF elements
 * that show it. Height turns the gap to the previous threshold into a drawing height, and Validate
 * accepts text only when it lies strictly between its neighbours.
 */
using MisaVia.Delegates;

using System;
using System.Windows;
using System.Windows.Controls;

using ValidationUtilities = MD2400SA.Utilities.ValidationUtilities;

namespace MD2400SA.Data.Gui
{
    public class ThreshHold
    {
        public event VoidGeneric<int, int> ValueChanged = delegate { };

        private int mValue;

        public int Number { get; private set; }
        public int Minimum { get; private set; }
        public int Maximum { get; private set; }
        public int Value
        {
            get => mValue;
            set 
            { 
                mValue = value;
                // Fires on every assignment, even an unchanged value; the constructor writes the
                // field directly, so creation raises no event.
                ValueChanged(this, Number, mValue); 
            }
        }

        public double Height
        {
            get
            {
                double point = Value;
                if (Previous != null)
                    point -= Previous.Value;

                if (point < 0.0)
                    point = 0.0;

                // Example: value 50 over previous 30 gives 20 * 3 = 60; a value below the previous
                // gives 0.
                return point * 3.0;
            }
        }

        public ThreshHold Next { get; set; }
        public ThreshHold Previous { get; set; }

        public Border Border { get; set; }
        public TextBox Text { get; set; }
        public Image FaultImage { get; set; }

        public ThreshHold(int number, int currentValue)
        {
            Number = number;
            mValue = currentValue;
            Minimum = 0;
            Maximum = 128;
        }

        public bool Validate(string value)
        {
            bool result = false;
            if (ValidationUtilities.ValidateNumber(value, Minimum, Maximum))
            {
                int min = (Previous == null) ? Minimum : Previous.Value;
                // Maximum + 1 lets the last threshold reach 128 under the strict check; with
                // previous 40 and no next, 41 to 128 pass.
                int max = (Next == null) ? Maximum + 1 : Next.Value;
                int number = Int32.Parse(value);
                if(number > min && number < max)
                    result = true;
            }

            return result;
        }
    }
}
