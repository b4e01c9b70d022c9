/*
 * Relays navigation requests through a static event. NavigateConcreteEntity passes the entity to
 * every subscriber and does nothing when there are none.
 */
using System;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib.Model;
using AppLib;
using System.Windows;
using System.Windows.Controls;


namespace Communicator.ViewModel {
    public static class Navigator {
        public static event Action<Object> Navigate;

        public static void NavigateConcreteEntity(object entity) {
            if (Navigate != null)
                Navigate(entity);
        }
    }
}
