// Stand-in for the Lorrolor platform: the service proxy. It hands each call to the FA6 account server replacement in-process.
using System;
using System.Collections;
using System.Collections.Generic;
using Lorrolor.Fa6Server;

namespace Lorrolor.Net
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ServiceOptionAttribute : Attribute
    {
        public string SID { get; set; }

        public string ApiName { get; set; }
    }

    public static class ServiceId
    {
        public const string fa6_account_server = "alnonex.fa6.account.accountbalance";

        public const string accountbalance = "alnonex.fa6.account.accountbalance";
    }

    public class ServiceProxy
    {
        public static TResult Execute<TParam, TResult>(TParam queryParam, ServiceOptionAttribute option)
        {
            return (TResult)Fa6AccountServer.Execute(option.SID, option.ApiName, ToParameters(queryParam), typeof(TResult));
        }

        /// <summary>Name/value pairs of a dictionary or of an object's properties.</summary>
        private static IDictionary<string, object> ToParameters(object queryParam)
        {
            var parameters = new Dictionary<string, object>();
            if (queryParam is IDictionary dictionary)
            {
                foreach (DictionaryEntry entry in dictionary)
                {
                    parameters[entry.Key.ToString()] = entry.Value;
                }
            }
            else if (queryParam != null)
            {
                foreach (var property in queryParam.GetType().GetProperties())
                {
                    parameters[property.Name] = property.GetValue(queryParam);
                }
            }
            return parameters;
        }
    }
}

namespace Lorrolor.Utils
{
    /// <summary>Answer of a server call: return_code below zero is a failure; data is the XML text.</summary>
    public class ExecuteResult
    {
        public int return_code { get; set; }

        public object data { get; set; }
    }
}
