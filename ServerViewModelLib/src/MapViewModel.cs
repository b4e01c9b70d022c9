/*
 * Defines message payloads for view-model requests: a plan request that carries a PlanRequestEnum
 * value, and a request to bring a hierarchical item into view.
 */
namespace ServerViewModelLib
{
    using System.Windows;
    using System.Windows.Controls;
    using AppLib;
    using GalaSoft.MvvmLight.Messaging;
    using Google.Maps;
    using static pclibCS.Generated.GeneratedTables;
    using serverModelLib.Model;
    using NLog;

    public class PlanRequest
    {
        public PlanRequest(PlanRequestEnum val)
        {
            this.Request = val;
        }
        public PlanRequestEnum Request { get; set; }
    }

    public class BringItemIntoViewRequest
    {
        public IHierarchicalItem Message { get; set; }
        /// <summary>
        /// Also asks for the item to be selected when true.
        /// </summary>
        public bool SelectItem { get; set; }
    }
}
