/*
 * Static events that pass navigation requests to whatever subscribes. Callers invoke the Navigate
 * methods, and handlers receive the entity, plus the menu type for menu navigation. With no
 * subscribers, a call does nothing.
 */
using System;
using serverModelLib;

namespace ServerViewModelLib
{
    public class MenuNavigator
    {
        public static event Action<IEntityBase, MenuType> NavigatingMenu;

        public static event Action<IEntityBase> NavigatingConcreteEntity;

        public static void NavigateConcreteEntity(IEntityBase entity)
        {
            if (NavigatingConcreteEntity != null)
                NavigatingConcreteEntity(entity);
        }

        public static void NavigateMenu(IEntityBase entity, MenuType menuType)
        {
            if (NavigatingMenu != null)
                NavigatingMenu(entity, menuType);
        }
    }
}
