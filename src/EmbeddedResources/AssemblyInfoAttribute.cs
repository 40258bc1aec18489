/*
 * Custom attribute whose constructor accepts one string and stores nothing.
 */
using System;

namespace EmbeddedResources
{
    class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {
             
        }
    }
}
