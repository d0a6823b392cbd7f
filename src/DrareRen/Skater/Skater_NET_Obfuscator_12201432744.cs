/*
 * Custom attribute for assemblies or classes that holds a single public string field.
 */
using System;


namespace DrareRen.Skater
{
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class)]
    public class Skater_NET_Obfuscator_12201432744 : Attribute
    {
        public string an;
    }
}
