/*
 * Describes one serializable selection entry by a language tag, a length and a flag; it always
 * starts enabled, and rotation stays off unless requested.
 */
using System;
namespace MD2400SA.Data.Gui
{
    [Serializable]
    public class SelectionGui
    {
        /// <summary>
        /// Enabled is the only property writable after construction, so an entry can be switched
        /// off later.
        /// </summary>
        public bool Enabled { get; set; }
        public bool Rotate { get; private set; }
        public string LanguageTag { get; private set; }
        public int Length { get; private set; }
        public int Flag { get; private set; }
        public SelectionGui(string languageTag, int length, int flag, bool rotate = false)
        {
            Enabled = true;
            Rotate = rotate;
            this.LanguageTag = languageTag;
            this.Length = length;
            this.Flag = flag;
        }
    }
}
