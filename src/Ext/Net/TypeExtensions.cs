/*
 * Maps CLR types onto Ext.Net grid settings: column alignment, a numeric test and the model field
 * type.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using Ext.Net;
using ValroVex;
using ValroVex.EDM;
using ValroVex.OS;
using ValroVex.Security;
using ValroVex.Data;

namespace Ext.Net
{
    public static class TypeExtensions
    {
        public static Alignment GetAlignment(this Type type)
        {
            Alignment retVal = Alignment.Center;
            // The code returned by Any.GetTypeAlignment picks the alignment: -1 gives Center, 0
            // Right, 1 Left, and any other value keeps the Center default.
            switch (Any.GetTypeAlignment(type))
            {
                case -1:
                    retVal = Alignment.Center;
                    break;
                case 0:
                    retVal = Alignment.Right;
                    break;
                case 1:
                    retVal = Alignment.Left;
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Only int, double and decimal count; long, float or a nullable int give false.
        /// </summary>
        public static bool IsNumber(this Type type)
        {
            return type == typeof(int) || type == typeof(double) || type == typeof(decimal);
        }

        /// <summary>
        /// Types not listed, such as decimal or long, map to Auto.
        /// </summary>
        public static ModelFieldType MappingType(this Type type)
        {
            if (type == typeof(String))
                return ModelFieldType.String;
            if (type == typeof(DateTime))
                return ModelFieldType.Date;
            if (type == typeof(Int32))
                return ModelFieldType.Int;
            if (type == typeof(Double))
                return ModelFieldType.Float;
            if (type == typeof(Boolean))
                return ModelFieldType.Boolean;
            return ModelFieldType.Auto;
        }
    }
}
