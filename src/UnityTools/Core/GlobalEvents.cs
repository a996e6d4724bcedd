using UnityEngine;

namespace UnityTools.Core
{
    public class GlobalEvents
    {
        /// <summary>
        /// Delegates custom global event.
        /// </summary>
        public delegate void CustomEventDelegate(string identificator, object data);
        
        public static event CustomEventDelegate Custom;

        // Delegates 'locale changed' global event.
        public delegate void LocaleChangedDelegate();

        public static event LocaleChangedDelegate LocaleChanged;

        /// <summary>
        /// Triggers a custom global event with the specified identifier and optional data.
        /// </summary>
        public static void OnCustom(string id, object data = null)
        {
            if (Custom != null)
            {
                Custom(id, data);
            }
        }

        /// <summary>
        /// Triggers a 'locale changed' global event.
        /// </summary>
        public static void OnLocaleChanged()
        {
            if (LocaleChanged != null)
            {
                LocaleChanged();
            }
        }
    }
}
