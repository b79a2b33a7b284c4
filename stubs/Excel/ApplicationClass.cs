// Stand-in for Excel: what `new Application()` creates. Without COM the interop interfaces are served by a
// remoting proxy that calls the same-named members of the stand-in objects (Application.cs).
using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Services;

namespace Microsoft.Office.Interop.Excel
{
    [ExcelProxy]
    public class ApplicationClass : ContextBoundObject
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class ExcelProxyAttribute : ProxyAttribute
    {
        public override MarshalByRefObject CreateInstance(Type serverType)
        {
            return (MarshalByRefObject)new ExcelProxy(serverType, new Application()).GetTransparentProxy();
        }
    }

    internal sealed class ExcelProxy : RealProxy, IRemotingTypeInfo
    {
        private readonly object target;

        public ExcelProxy(Type type, object target) : base(type)
        {
            this.target = target;
        }

        public string TypeName { get; set; }

        // _Application, _Workbook ... are served by the stand-in object of the same name.
        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.Namespace == typeof(ApplicationClass).Namespace && fromType.Name.TrimStart('_') == target.GetType().Name;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var construction = msg as IConstructionCallMessage;
            if (construction != null)
            {
                return EnterpriseServicesHelper.CreateConstructionReturnMessage(construction, (MarshalByRefObject)GetTransparentProxy());
            }
            var call = (IMethodCallMessage)msg;
            var method = target.GetType().GetMethod(call.MethodName);
            if (method == null)
            {
                return new ReturnMessage(new NotSupportedException("Excel stand-in: " + call.MethodName), call);
            }
            var args = new object[method.GetParameters().Length];
            Array.Copy(call.Args, args, Math.Min(args.Length, call.ArgCount));
            try
            {
                var result = method.Invoke(target, args);
                if (result != null && result.GetType().Assembly == typeof(ExcelProxy).Assembly)
                {
                    result = new ExcelProxy(typeof(MarshalByRefObject), result).GetTransparentProxy();
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
        }
    }
}
