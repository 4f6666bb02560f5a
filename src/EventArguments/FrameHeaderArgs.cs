using System;
using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.EventArguments
{
    /// <summary>
    /// EventArgs for frame headers
    /// </summary>
    public class FrameHeaderArgs : EventArgs
    {
        private FrameworkElement m_Control;

        /// <summary>
        /// Gets or sets the control which can be added to frame header
        /// </summary>
        public FrameworkElement Control
        {
            get { return m_Control; }
            set
            {
                m_Control = value;

                // Setting Control only ever sets SetHeader to true. Assigning null keeps the flag
                // as it was, so code clearing the control must reset SetHeader itself.
                if (value != null)
                {
                    SetHeader = true;
                }
            }
        }

        /// <summary>
        /// Gets flag indicating if command has been called to set
        /// </summary>
        public bool SetHeader { get; set; }

        /// <summary>
        /// Gets flag indicating if snap mode for caller should be set
        /// </summary>
        public bool SnapMode { get; set; }

        /// <summary>
        /// Default .ctor
        /// </summary>
        public FrameHeaderArgs()
        {
            SetHeader = false;
        }
    }
}
