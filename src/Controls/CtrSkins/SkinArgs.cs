/*
 * Event data carrying one skin key. The key is set at construction and cannot be changed
 * afterwards from outside.
 */
using System;

namespace Ellaza.Framework.Common.Controls.CtrSkins
{
    public class SkinArgs : EventArgs
    {
        #region Properties

        public string SkinKey
        {
            get;
            private set;
        }

        #endregion Properties

        #region Constructors

        public SkinArgs(string skinKey)
        {
            this.SkinKey = skinKey;
        }

        #endregion Constructors
    }
}
