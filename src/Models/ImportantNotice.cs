/*
 * Describes a notice shown to the user: a page at uri or HTML content, an optional checkbox with
 * its label, button text, rules for reappearing (showOnce, hoursUntilNextShown) and whether a view
 * is recorded.
 */
using System;

namespace CalraRa.Models
{
	public class ImportantNotice
	{

		public string noticeReference		{ get; set; }
		public string title					{ get; set; }
		public string uri					{ get; set; } 
        public bool	useHTMLContent			{ get; set; }
		public string htmlContent			{ get; set; } 
        public bool requiresCheckbox		{ get; set; } 
        public string checkboxLabel			{ get; set; } 
        public string buttonText			{ get; set; } 
        public bool	showOnce				{ get; set; }
		public int	hoursUntilNextShown		{ get; set; }
		public bool recordWhenViewed		{ get; set; }
        public DateTime dateCreated         { get; set; }

        public ImportantNotice()
        {
            this.noticeReference	= string.Empty;
            this.title				= string.Empty;
            this.uri				= string.Empty;
			this.htmlContent		= string.Empty;
			this.recordWhenViewed	= false;
            this.requiresCheckbox	= false;
			this.useHTMLContent		= false;
            checkboxLabel			= string.Empty;
            buttonText				= string.Empty;
            showOnce				= false;
            hoursUntilNextShown		= 0;
            dateCreated             = DateTime.MinValue;
		}

		/// <summary>
		/// Fills every property from its arguments except the HTML pair: useHTMLContent is always
		/// false and htmlContent empty, so HTML notices must set both afterwards. The argument
		/// order differs from the property order, with recordWhenViewed before showOnce and
		/// buttonText before the checkbox pair.
		/// </summary>
		public ImportantNotice(string _noticeReference, string _title, string _uri, bool _recordWhenViewed,
								bool _showOnce, int _hoursUntilNextShown, string _buttonText, bool _requiresCheckbox, string _checkboxLabel, DateTime _datecreated)
		{
			this.noticeReference = _noticeReference;
			this.title = _title;
			this.uri = _uri;
			this.recordWhenViewed = _recordWhenViewed;
			this.requiresCheckbox = _requiresCheckbox;
			this.checkboxLabel = _checkboxLabel;
			this.buttonText = _buttonText;
			this.showOnce = _showOnce;
			this.hoursUntilNextShown = _hoursUntilNextShown;
            this.dateCreated = _datecreated;
			this.useHTMLContent = false;
			this.htmlContent = string.Empty;
		}
	}
}
