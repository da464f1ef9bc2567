#region using

using System;
using System.Reflection;
using System.ComponentModel;

#endregion

namespace PELRERIO.Utilities
{
    /// <summary>
    /// public class for helper functions for enums
    /// </summary>
    public static class EnumDescription
    {
        /// <summary>
        /// Checks if the attribute 'Description' is set for the enum and returns this attribute or the enum name if this attribute is not set
        /// </summary>
        /// <returns>
        /// The description.
        /// </returns>
        /// <param name="GenericEnum">
        /// The enum to access.
        /// </param>
        public static string GetDescription(this Enum GenericEnum)
        {
            MemberInfo[] memberInfo = GenericEnum.GetType().GetMember(GenericEnum.ToString());
            if (memberInfo != null && memberInfo.Length > 0)
            {
                var _Attribs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if ((_Attribs != null) && (_Attribs.Length > 0))
                    return ((DescriptionAttribute)_Attribs[0]).Description;
            }
            return GenericEnum.ToString();
        }

        /// <summary>
        /// Checks if the attribute 'Description' is set for the enum and returns the enum belonging to it. As alternative it tries to find the enum field by its name.
        /// </summary>
        /// <returns>
        /// The enum value.
        /// </returns>
        /// <param name="description">
        /// The enum description.
        /// </param>
        public static TEnum GetValueFromDescription<TEnum>(string description)
        {
            Type type = typeof(TEnum);
            if (!type.IsEnum)
            {
                throw new InvalidOperationException();
            }

            foreach (FieldInfo field in type.GetFields())
            {
                if (Attribute.GetCustomAttribute(field,
                    typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                {
                    if (attribute.Description == description)
                        return (TEnum)field.GetValue(null);
                }
                else
                {
                    if (field.Name == description)
                        return (TEnum)field.GetValue(null);
                }
            }

            throw new ArgumentException("Not found.", "description");
        }

    }


}
