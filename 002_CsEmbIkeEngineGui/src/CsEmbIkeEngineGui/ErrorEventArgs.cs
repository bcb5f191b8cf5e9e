using System;

namespace CsEmbIkeEngineGui 
{
    /// <summary>
    /// „Ç®„É©„Éº„Ç§„Éô„É≥„ÉàÁî®„ÅÆEventArgsÊ¥æÁîüÂûã
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        private string _description;
        private short _isFatal;


        /// <summary>
        /// „Ç≥„É≥„Çπ„Éà„É©„ÇØ„Ç∑„Éß„É≥
        /// </summary>
        public ErrorEventArgs(string description, short isFatal)
        {
            _description = description;
            // The flag is kept as the raw short from the native side; it is never converted to
            // bool.
            _isFatal = isFatal;

        }
        public short IsFatal => _isFatal;
        public string Description => _description;
    }
}
