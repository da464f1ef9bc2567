/*
 * Maps enum values to the text of their DescriptionAttribute and back again by reflecting over the
 * enum's members. Both directions fall back to the member name when a member has no description,
 * so undecorated enums round-trip by name.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace PELRERIO.Utilities
{
    public static class EnumDescription
    {
        /// <summary>
        /// A generic extension method that aids in reflecting 
        /// and retrieving any attribute that is applied to an `Enum`.
        /// </summary>
        public static string GetDescription(this Enum GenericEnum)
        {
            Type genericEnumType = GenericEnum.GetType();
            // A combined flags value or an undefined number gives a ToString with no matching
            // member, so the method falls through to ToString itself.
            MemberInfo[] memberInfo = genericEnumType.GetMember(GenericEnum.ToString());

            if ((memberInfo != null && memberInfo.Length > 0))
            {
                var _Attribs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if ((_Attribs != null && _Attribs.Count() > 0))
                {
                    return ((DescriptionAttribute)_Attribs.ElementAt(0)).Description;
                }
            }
            return GenericEnum.ToString();
        }

        public static TEnum GetValueFromDescription<TEnum>(string description)
        {
            var type = typeof(TEnum);

            if (!type.IsEnum)
            {
                throw new InvalidOperationException();
            }

            // Fields are scanned in declaration order with case-sensitive comparison, so the first
            // match wins when descriptions repeat. A member that has a description is never
            // matched by its name.
            foreach (var field in type.GetFields())
            {
                var attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;

                if (attribute != null)
                {
                    if (attribute.Description == description)
                    {
                        return (TEnum)field.GetValue(null);
                    }
                }
                else
                {
                    if (field.Name == description)
                    {
                        return (TEnum)field.GetValue(null);
                    }
                }
            }

            throw new ArgumentException("Not found.", "description");
        }

    }
}
