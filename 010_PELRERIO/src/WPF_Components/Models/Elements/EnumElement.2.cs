/*
 * Wraps an enum value for combo box lists, showing the custom description when one was given and
 * otherwise the text EnumDescription.GetDescription supplies for the value.
 */
using PELRERIO.Utilities;
using System;

namespace PELRERIO.WPF_Components.Models.Elements
{
    /// <summary>
    /// This class Model a Enum list element so it can be used for comboboxes.
    /// </summary>
    public class EnumElement
    {
        public string Description
        {
            get
            {
                // A null or empty description falls back to the enum's own description.
                if(!String.IsNullOrEmpty(description))
                {
                    return description;
                }
                else
                {
                    return EnumDescription.GetDescription(EnumValue);
                }
            }
            private set
            {
                description = value;
            }
        }

        /// <summary>
        /// Stored as the base Enum type, so one element class serves any enum.
        /// </summary>
        public Enum EnumValue
        {
            get;
            private set;
        }

        private string description;

        public EnumElement(Enum enumValue)
        {
            EnumValue = enumValue;
        }

        public EnumElement(Enum enumValue, string description)
        {
            EnumValue = enumValue;
            this.description = description;
        }
    }
}
