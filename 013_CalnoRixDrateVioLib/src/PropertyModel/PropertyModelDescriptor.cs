/*
 * Wraps one property model class. It creates an instance, collects the methods on which
 * TemplateRepository.GetAttribute finds a ModelOperatorAttribute into a list and a name-and-alias
 * lookup, and runs an operator by name on that instance. Values of the model type are written and
 * read with DataContractSerializer objects, cached per type in a static map shared by all
 * descriptors. When the instance implements IModelWrapper, its ModelType decides the type
 * serialized; otherwise the model class itself does. ExpressionEvaluator calls RunOperator, and
 * GarvidexParametersObject uses the XmlWriter and XmlReader overloads.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Runtime.Serialization;
using CalnoRix.DrateVio.Lib.Reflection;
using System.IO;
using System.Reflection.Emit;

namespace CalnoRix.DrateVio.Lib.PropertyModel
{
    /// <summary>
    /// Describes a property model and its operators
    /// </summary>
    public class PropertyModelDescriptor : IModelWrapper
    {
        /// <summary>
        /// Model name
        /// </summary>
        string _name = null;

        /// <summary>
        /// Model type
        /// </summary>
        Type _type = null;

        /// <summary>
        /// Type instance
        /// </summary>
        object _typeInstance = null;

        /// <summary>
        /// Model operators
        /// </summary>
        List<OperatorDescriptor> _operators = new List<OperatorDescriptor>();

        /// <summary>
        /// Operator lookup by name and by every non-empty alias. A repeated name or alias keeps the
        /// later method, while Operators holds one entry per method.
        /// </summary>
        Dictionary<string, OperatorDescriptor> _operators2 = new Dictionary<string, OperatorDescriptor>();

        /// <summary>
        /// Shared by every descriptor; GetTypeSerializer locks this dictionary around its lookup
        /// and add.
        /// </summary>
        public static Dictionary<Type, DataContractSerializer> typeSerializers = new Dictionary<Type, DataContractSerializer>();
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Gets model name
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            private set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets model operators
        /// </summary>
        public List<OperatorDescriptor> Operators
        {
            get
            {
                return _operators;
            }
            private set
            {
                _operators = value;
            }
        }

        /// <summary>
        /// Return string representation of <see cref="PropertyModelDescriptor"/>
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            // Builds the name, a colon, then each operator name with a trailing semicolon. For
            // example, operators Contains and IsEmpty give the name followed by
            // ':Contains;IsEmpty;'.
            builder.Append(':');
            foreach (OperatorDescriptor op in Operators)
                builder.Append(op.Name).Append(";");

            return Name + builder.ToString();
        }

        public PropertyModelDescriptor()
        {

        }

        public PropertyModelDescriptor(string name, Type type)
        {
            // Keep type variables
            this.Name = name;
            this._type = type;
            // Needs a public parameterless constructor. Every operator is invoked on this one
            // instance.
            this._typeInstance = Activator.CreateInstance(type);

            // Check if adapter model
            if (this._typeInstance is IModelWrapper)
                // retrieve it
                this._type = ((IModelWrapper)this._typeInstance).ModelType;

            // Instantiate list
            this.Operators = new List<OperatorDescriptor>();

            // Iterate methods
            foreach (MethodInfo method in type.GetMethods())
            {
                // Is it an operator?
                ModelOperatorAttribute opAttrib = TemplateRepository.GetAttribute<ModelOperatorAttribute>(method);
                if (opAttrib != null)
                {
                    OperatorDescriptor desc = new OperatorDescriptor(opAttrib, method, _typeInstance);
                    // Indexer assignment lets a later duplicate replace the earlier entry instead
                    // of throwing.
                    _operators2[desc.Name] = desc;

                    var attribs = TemplateRepository.GetAttributes<OperatorAliasAttribute>(method);
                    if (attribs != null)
                    {
                        foreach (var a in attribs)
                        {
                            if(!string.IsNullOrEmpty(a.Alias))
                                _operators2[a.Alias] = desc;
                        }
                    }

                    this.Operators.Add(desc);
                }
            }
        }

        /// <summary>
        /// Gets comparsion operators
        /// </summary>
        /// <returns></returns>
        public List<OperatorDescriptor> GetComparsionOperators()
        {
            // Returns the live list, so a caller's changes alter this descriptor.
            return this.Operators;
        }

        /// <summary>
        /// Run operator of model
        /// </summary>
        /// <param name="op">Operator name</param>
        /// <param name="args">Arguments</param>
        public bool RunOperator(string op, object[] args)
        {
            // An unknown name throws KeyNotFoundException.
            MethodInfo method = this._operators2[op].Method;
            // A unary operator (IsEmpty) takes the current value alone.
            int parameterCount = method.GetParameters().Length;
            // Trims from the end so the current value stays at index 0. Array.Resize builds a new
            // array and leaves the caller's array untouched. With fewer arguments than parameters,
            // Invoke throws.
            if (args.Length > parameterCount)
                Array.Resize(ref args, parameterCount);
            // A null return converts to false.
            return Convert.ToBoolean(method.Invoke(this._typeInstance, args));
        }

        /// <summary>
        /// Gets model type
        /// </summary>
        public Type ModelType
        {
            get
            {
                return this._type;
            }
        }

        /// <summary>
        /// gets DataContractSerializer for the specified type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static DataContractSerializer GetTypeSerializer(Type type)
        {
            DataContractSerializer ser = null;
            // The lock makes the check-then-add atomic, so two threads asking for one type can't
            // both Add and hit a duplicate key.
            lock (typeSerializers)
            {
                if (!typeSerializers.TryGetValue(type, out ser))
                {
                    ser = new DataContractSerializer(type);
                    typeSerializers.Add(type, ser);
                }
            }
            return ser;
        }

        /// <summary>
        /// Serializes the value according to the propery model.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual string SerializeValue(object value)
        {
            try
            {
                DataContractSerializer ser = GetTypeSerializer(ModelType);
                StringBuilder builder = new StringBuilder();
                using (XmlWriter writer = XmlWriter.Create(builder))
                {
                    ser.WriteObject(writer, value);
                    // Flushed before the builder is read so buffered output is included.
                    writer.Flush();
                    return builder.ToString();
                }
            }
            catch (Exception e)
            {
                // Failures are logged and returned as null instead of thrown.
                log.Error("Error during serialize property model value.", e);
                return null;
            }
        }

        /// <summary>
        /// Deserializes the value according to the propery model.
        /// </summary>
        /// <param name="strValue">The string value to deserialize.</param>
        /// <returns></returns>
        public virtual object DeserializeValue(string strValue)
        {
            try
            {
                DataContractSerializer ser = GetTypeSerializer(ModelType);
                // A null or malformed string is caught, logged and yields null.
                using (XmlReader reader = XmlReader.Create(new StringReader(strValue)))
                {
                    return ser.ReadObject(reader);
                }
            }
            catch (Exception e)
            {
                log.Error("Error during deserialize property model value.", e);
                return null;
            }
        }

        public virtual void SerializeValue(XmlWriter writer, object value)
        {
            try
            {
                DataContractSerializer ser = GetTypeSerializer(ModelType);
                // A trial write to a throwaway writer catches a failure before anything reaches
                // the caller's writer. Then only the content goes out, since the caller has
                // already opened the element.
                if (TrySerializeObject(ser, value))
                    ser.WriteObjectContent(writer, value);
            }
            catch (Exception e)
            {
                log.Error("Error during serialize property model value.", e);
            }
        }

        public virtual object DeserializeValue(XmlReader reader)
        {
            // Not guarded by try/catch, so errors reach the caller, where ReadXml's catch handles
            // them. Passing false skips the element-name check, so a Param element is accepted.
            return GetTypeSerializer(ModelType).ReadObject(reader, false);
        }

        protected bool TrySerializeObject(DataContractSerializer ser, object value)
        {
            try
            {
                // The output is discarded; only whether WriteObject throws matters.
                using (XmlWriter validator = XmlWriter.Create(new StringWriter()))
                    ser.WriteObject(validator, value);
                return true;
            }
            catch (Exception e)
            {
                log.Error("Error during serialize property model value.", e);
                return false;
            }
        }
    }
}
