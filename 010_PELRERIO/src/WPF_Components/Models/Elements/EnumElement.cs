/*
 * Wraps any enum value for display, with optional text that overrides the enum's own description;
 * null or empty override text falls back to EnumDescription. GetElementFromList maps an enum value
 * back to its wrapper in a list, which is how a current value becomes a selection from that list.
 */
using PELRERIO.Utilities;
using System;
using System.Collections.Generic;

namespace PELRERIO.WPF_Components.Models.Elements
{
    public class EnumElement
    {
        private string description;

        public string Description
        {
            get
            {
                if (!string.IsNullOrEmpty(description))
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
        public Enum EnumValue { get; private set; }

        public EnumElement(Enum enumValue) => EnumValue = enumValue;

        public EnumElement(Enum enumValue, string description)
        {
            EnumValue = enumValue;
            this.description = description;
        }

        public static EnumElement GetElementFromList(List<EnumElement> enumElements, Enum enumElement)
        {
            foreach (EnumElement element in enumElements)
            {
                // Enum.Equals is true only for the same enum type and the same value, so a member
                // of another enum with the same number doesn't match. The first match wins, and no
                // match or an empty list ends in the exception below.
                if (element.EnumValue.Equals(enumElement))
                {
                    return element;
                }
            }
            throw new Exception("Enum element not found in list. EnumElement: " + EnumDescription.GetDescription(enumElement));
        }
    }
}
