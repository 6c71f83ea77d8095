using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    /// <summary>
    /// Abre un canal WCF del contrato T hacia el servidor de aplicaciones Kactus
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// Canal abierto hacia net.tcp://valueA/valueB
        /// </summary>
        public T Channel { get; private set; }

        /// <param name="valueA">Host y puerto del servidor de aplicaciones (localhost:8090).</param>
        /// <param name="valueB">Nombre del servicio en el servidor (KFdIteva).</param>
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            // Must come before CreateChannel, which opens the factory with the operation behaviors
            // as they stand at that moment.
            KnownTypesBehavior.Aplicar(factory.Endpoint);
            Channel = factory.CreateChannel();
        }
    }

    /// <summary>
    /// Hace valer los [ServiceKnownType] de cada operacion, que Mono no agrega al serializador
    /// en las operaciones sincronicas. Sirve al cliente y al servidor.
    /// </summary>
    public class KnownTypesBehavior : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription operation;

        private KnownTypesBehavior(OperationDescription operation) : base(operation)
        {
            this.operation = operation;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            // knownTypes is the list the base already built, and the operation's own known types
            // are appended to it.
            return base.CreateSerializer(type, name, ns, knownTypes.Concat(operation.KnownTypes).ToList());
        }

        /// <summary>
        /// Reemplaza el serializador de cada operacion del endpoint
        /// </summary>
        public static void Aplicar(ServiceEndpoint endpoint)
        {
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                // Removed first so that the replacement is the operation's only serializer
                // behavior.
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesBehavior(operation));
            }
        }
    }
}
