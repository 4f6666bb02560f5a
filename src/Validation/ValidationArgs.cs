/*
 * Carries the outcome of a validation, with a handled flag, a validity flag and a message.
 */
using System;

namespace Ellaza.Framework.Common.Validation
{
    public class ValidationArgs : EventArgs
    {
        private string m_ValidationMessage;
        public bool Handled { get; set; }
        public bool IsValid { get; set; }
        public string ValidationMessage
        {
            get
            {
                // The stored message is hidden while IsValid is true and returned again once
                // IsValid is set to false.
                if (IsValid)
                {
                    return null;
                }
                else
                {
                    return m_ValidationMessage;
                }
            }
            set { m_ValidationMessage = value; }
        }
    }
}
