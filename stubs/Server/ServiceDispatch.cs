// Stands in for the service class of the product's server: the contract's calls go to JALRANOService's method of the same name.
using System;
using System.Linq;
using System.Reflection;
using JALRANO.API.JALRANOService;

namespace JALRANO.Server
{
    /// <summary>
    /// The contract IMUYAService declares about 80 operations (each with an Async twin of the same SOAP action; SoapCore
    /// dispatches to the sync one). JALRANOService holds only the operations the client calls; any other answers a fault.
    /// </summary>
    public class ServiceDispatch : DispatchProxy
    {
        private JALRANOService service;

        public static IMUYAService Create(JALRANOService service)
        {
            var proxy = Create<IMUYAService, ServiceDispatch>();
            ((ServiceDispatch)(object)proxy).service = service;
            return proxy;
        }

        protected override object Invoke(MethodInfo contractMethod, object[] args)
        {
            var types = contractMethod.GetParameters().Select(p => p.ParameterType).ToArray();
            var method = typeof(JALRANOService).GetMethod(contractMethod.Name, types);
            if (method == null) throw new NotSupportedException(contractMethod.Name + " is not served by the stand-in");
            try
            {
                return method.Invoke(service, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                service.Log("Error " + contractMethod.Name + ": " + e.InnerException.Message);
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
