/*
 * Attribute that stores the Type given to its constructor in the public WrapperType field.
 */
using System;

namespace GameKit.Extensions.Attributes
{
    public class ViewWrapperAttribute : Attribute
    {
        public Type WrapperType;

        public ViewWrapperAttribute(Type wrapperType)
        {
            WrapperType = wrapperType;
        }
    }
}
