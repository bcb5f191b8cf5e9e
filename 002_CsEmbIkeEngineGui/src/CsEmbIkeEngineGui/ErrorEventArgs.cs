/*
 * Carries error event data: the constructor stores a description and a fatal flag, which read-only
 * properties return unchanged.
 */
using System;

namespace CsEmbIkeEngineGui 
{
    /// <summary>
    /// エラーイベント用のEventArgs派生型
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        private string _description;
        private short _isFatal;


        /// <summary>
        /// コンストラクション
        /// </summary>
        public ErrorEventArgs(string description, short isFatal)
        {
            _description = description;
            _isFatal = isFatal;

        }
        /// <summary>
        /// The flag is a short, passed through as given, and this class never interprets its value.
        /// </summary>
        public short IsFatal => _isFatal;
        public string Description => _description;
    }
}
