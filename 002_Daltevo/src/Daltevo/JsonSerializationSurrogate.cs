/*
 * Serves as the data-contract surrogate that Helper.ToJsonString passes to
 * DataContractJsonSerializer. Before writing, it swaps Unit and TransitionName values for their
 * string forms and leaves every other object unchanged. It adds no custom data and no import
 * handling.
 */
using System;
using System.Web.UI.WebControls;
using System.Runtime.Serialization;
using System.CodeDom;
using System.Reflection;
using System.Collections.ObjectModel;

namespace Daltevo
{
    internal class JsonSerializationSurrogate : IDataContractSurrogate
    {
        public object GetCustomDataToExport(Type clrType, Type dataContractType)
        {
            return null;
        }

        public object GetCustomDataToExport(MemberInfo memberInfo, Type dataContractType)
        {
            return null;
        }

        public Type GetDataContractType(Type type)
        {
            return type;
        }

        /// <summary>
        /// Deserialized objects are returned unchanged, so the string swap applies only when
        /// writing.
        /// </summary>
        public object GetDeserializedObject(object obj, Type targetType)
        {
            return obj;
        }

        public void GetKnownCustomDataTypes(Collection<Type> customDataTypes)
        {            
        }

        /// <summary>
        /// Called for each object before it is written. A Unit becomes text such as "10px", and a
        /// TransitionName becomes its member name, such as "linearTransition", instead of a number.
        /// </summary>
        public object GetObjectToSerialize(object obj, Type targetType)
        {
            if (obj is Unit)
            {
                return ((Unit)(obj)).ToString();
            }           
            
            if (obj is TransitionName)
            {
                return obj.ToString();
            }
            
            return obj;
        }

        public Type GetReferencedTypeOnImport(string typeName, string typeNamespace, object customData)
        {
            return null;
        }

        public CodeTypeDeclaration ProcessImportedType(CodeTypeDeclaration typeDeclaration, CodeCompileUnit compileUnit)
        {
            return typeDeclaration;
        }
    }
}
