/*
 * Marks types that CreateAllWithPrecreationAttribute resolves eagerly from the container.
 */
using System;

namespace Plugin.Sdk.Attributes
{
    public class PrecreationAttribute : Attribute
    {
    }
}
