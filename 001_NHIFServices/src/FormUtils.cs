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
                 
                    FormUtils._defaultFormIcon =
                    (Icon)typeof(Form).GetProperty("DefaultIcon",
                    BindingFlags.NonPublic | BindingFlags.Static).GetValue(null, null);

                }
                return FormUtils._defaultFormIcon;
            }
        }
    }
}
