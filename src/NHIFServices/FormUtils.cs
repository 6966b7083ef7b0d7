using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace NHIFServices
{
    public static class FormUtils
    {
        private static Icon _defaultFormIcon;

        /**
         * Get the private static property of the Form class, containing
         * the default icon for a form.
         */
        public static Icon DefaultFormIcon
        {
            get
            {
                if (FormUtils._defaultFormIcon == null)
                {
                 
                    PropertyInfo defaultIcon = typeof(Form).GetProperty("DefaultIcon",
                    BindingFlags.NonPublic | BindingFlags.Static);
                    // Mono's Form has no such property
                    FormUtils._defaultFormIcon = defaultIcon != null ? (Icon)defaultIcon.GetValue(null, null) : SystemIcons.Application;

                }
                return FormUtils._defaultFormIcon;
            }
        }
    }
}
