/*
 * Pairs a button name with a key code string through settable properties.
 */
using System;

namespace FixManager.Wrapper
{
    public class XboxButton
    {
        public String KeyCode { get; set; }

        public String Name { get; set; }

        /// <summary>
        /// Arguments come name first and keyCode second, the reverse of the property order.
        /// </summary>
        public XboxButton(String name, String keyCode)
        {
            this.KeyCode = keyCode;
            this.Name = name;
        }
    }
}
