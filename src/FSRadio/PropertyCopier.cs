using System;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace FSRadio
{
    /// <summary>
    /// This class makes sure that the public properties of all classes that are named the same
    /// and have the same property name (case-senstive!) and are the same type are synched.
    /// For example, calling:
    /// PropertyCopier<MyCustomerObjectType, MyCustomerViewModelObjectType>.Copy(
    ///     myCustomerObject,newCVM);
    /// Will copy the same named properties.
    /// Properties marked with XmlIgnore are skipped.
    /// </summary>
    public class PropertyCopier<TParent, TChild>
        where TParent : class
        where TChild : class
    {
        /// <summary>
        /// Copies properties of one object to the another. 
        /// </summary>
        /// <param name="parent">The instance of the object that is the source of the properties.</param>
        /// <param name="child">The instance of the object whose properties will update.</param>
        public static void Copy(TParent parent, TChild child)
        {
            // Properties are read from the runtime types, so derived class members are included,
            // not only those of TParent and TChild.
            var parentProperties = parent.GetType().GetProperties();
            var childProperties = child.GetType().GetProperties();
            foreach (var parentProperty in parentProperties)
            {
                // Any failure on one property, such as a child property with no setter, is
                // swallowed and copying goes on with the next.
                try
                {
                    // Properties without a public setter are skipped, so only settable source
                    // values are copied.
                    if (parentProperty.GetSetMethod() != null)
                    {
                        var attrs = parentProperty.GetCustomAttributes(false);
                        // Only attributes declared on the property itself are checked, because
                        // inherit is false.
                        if (!attrs.Any(a => a is XmlIgnoreAttribute))
                        {
                            foreach (var childProperty in childProperties)
                            {
                                // A match needs the exact name, case included, and the same
                                // property type; a child property of a base or derived type is not
                                // filled.
                                if (parentProperty.Name == childProperty.Name &&
                                   parentProperty.PropertyType == childProperty.PropertyType)
                                {
                                    // The value is assigned as is, so reference typed values end
                                    // up shared between both objects.
                                    childProperty.SetValue(child, parentProperty.GetValue(parent));
                                    // The first matching child property wins.
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }
    }
}
