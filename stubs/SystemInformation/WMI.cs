// Stand-in for the maker's SystemInformation library, which can't be had here: a WMI querier that
// reads a model's WMI class through System.Management and copies its properties by name.
using System;
using System.Collections.Generic;
using System.Management;

namespace SystemInformation.WMI
{
    public interface IWMIClass
    {
    }

    public interface IWMIQuerier<in T> where T : IWMIClass
    {
        IList<TModel> Get<TModel>() where TModel : T, new();
    }

    /// <summary>
    /// Names the WMI class, and its namespace, that a model is read from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class WMIClassAttribute : Attribute
    {
        public WMIClassAttribute(string className, string scope = @"root\CIMV2")
        {
            ClassName = className;
            Scope = scope;
        }

        public string ClassName { get; }
        public string Scope { get; }
    }

    public class WMIQuerier : IWMIQuerier<IWMIClass>
    {
        public IList<TModel> Get<TModel>() where TModel : IWMIClass, new()
        {
            var wmiClass = (WMIClassAttribute)Attribute.GetCustomAttribute(typeof(TModel), typeof(WMIClassAttribute));
            var properties = typeof(TModel).GetProperties();
            var query = "SELECT " + string.Join(", ", Array.ConvertAll(properties, p => p.Name)) + " FROM " + wmiClass.ClassName;
            var models = new List<TModel>();

            using (var searcher = new ManagementObjectSearcher(wmiClass.Scope, query))
            {
                foreach (var managementObject in searcher.Get())
                {
                    var model = new TModel();
                    foreach (var property in properties)
                    {
                        var value = managementObject[property.Name];
                        if (value != null)
                        {
                            property.SetValue(model, Convert.ChangeType(value, property.PropertyType));
                        }
                    }
                    models.Add(model);
                }
            }

            return models;
        }
    }
}
