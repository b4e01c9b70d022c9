/*
 * Registers keyboard shortcuts for commands on a WPF element and shows each shortcut as the
 * tooltip of a named button. Bindings are added to the element passed to the constructor. Button
 * lookup uses ControlElement, which starts as that same element but can be set to a different one.
 */
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;


namespace Communicator.View.Utils {
    class HotKeyUtil {

        public FrameworkElement ControlElement { private get; set; }

        private KeyConverter _keyCnv;
        private ModifierKeysConverter _modifierKeyCnv;
        private FrameworkElement _bindingElement;


        public HotKeyUtil(FrameworkElement fwElement) {
            _keyCnv = new KeyConverter();
            _modifierKeyCnv = new ModifierKeysConverter();

            this._bindingElement = fwElement;
            this.ControlElement = fwElement;
        }


        public KeyBinding SetButtonHotKey(string btnName, ICommand iCmd, Key key, ModifierKeys keyMod, string toolTipPrefix = "") {            

            KeyGesture kg = new KeyGesture(key, keyMod);
            KeyBinding kb = new KeyBinding(iCmd, kg);
            _bindingElement.InputBindings.Add(kb);
            
            // The tooltip text is the modifiers, a plus sign, then the key. For example, Control
            // with S gives Ctrl+S, and with the prefix Save it becomes Save Ctrl+S.
            string hotKeyStr = HotKeyToString(kg);
            if (!string.IsNullOrEmpty(toolTipPrefix))
                hotKeyStr = toolTipPrefix + " " + hotKeyStr;

            SetToolTip(btnName, hotKeyStr);

            return kb;
        }

        
        private string HotKeyToString(object value) {
            string resStr = "";
            if (value is KeyGesture) {
                resStr = _modifierKeyCnv.ConvertToString((value as KeyGesture).Modifiers);
                // With no modifiers the converter returns an empty string, so no plus sign is
                // added and a lone F5 stays F5.
                if (!string.IsNullOrEmpty(resStr))
                    resStr += "+";
                resStr += _keyCnv.ConvertToString((value as KeyGesture).Key);    
            } else if (value is Key) {
                resStr = _keyCnv.ConvertToString(value);
            }
            return resStr;
        }

        private void SetToolTip(string buttonName, string toolTip) {
            var btn = ControlElement.FindName(buttonName);
            // If the name is not found or does not resolve to a Button, it is ignored, but the key
            // binding added earlier stays registered.
            if (btn is Button)
                (btn as Button).ToolTip = toolTip;
        }

    }
}
