/*
 * Keeps a most-recent-first list of search strings, capped at ten entries and stored under a
 * per-instance preferences key. The constructor loads the stored list into an observable
 * collection. Each add or delete edits that collection, writes it back through PreferencesService,
 * then raises HistoryChanged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Utils;

namespace CyvoVik.XForms.Components
{
	public class SearchHistory
	{
		#region CONSTANTS

		private const Int32 MAX_SEARCH_HISTORY_LENGTH = 10;

		#endregion

		#region MEMBERS

		private String preferencesKey;

		#endregion

		#region PUBLIC MEMBERS

		public ObservableCollection<String> History { get; private set; }

		#endregion

		#region EVENTS

		public event EventHandler<EventArgs> HistoryChanged;

		#endregion

		#region CONTRUCTORS

		public SearchHistory(String preferencesKey)
		{
			this.preferencesKey = preferencesKey;

			this.History = this.GetSearchHistory().ToObservableCollection();
		}

		#endregion

		#region PUBLIC METHODS

		public void AddToHistory(String search)
		{
			if (!String.IsNullOrWhiteSpace(search))
			{
				// A repeated search moves to the front instead of being duplicated, so the count
				// stays the same and nothing is evicted.
				if (this.History.Contains(search))
				{
					this.History.Remove(search);
					this.History.Insert(0, search);
				}
				else
				{
					// When the list is full, the oldest entry at the end is dropped first. For
					// example, with 10 entries a new eleventh search removes index 9, and the
					// count stays at 10.
					if (this.History.Count >= MAX_SEARCH_HISTORY_LENGTH)
						this.History.RemoveAt(this.History.Count - 1);
					this.History.Insert(0, search);
				}

				this.SaveHistory();
				this.NotifySearchResultsChanged();
			}
		}

		public void DeleteSearch(String search)
		{
			// The save and the notification run even when the search was not in the list.
			this.History.Remove(search);
			this.SaveHistory();
			this.NotifySearchResultsChanged();
		}

		#endregion

		#region NOTIFICACTIONS

		private void NotifySearchResultsChanged()
		{
			if (this.HistoryChanged != null)
				this.HistoryChanged(this, new EventArgs());
		}

		#endregion

		#region PERSISTENCE

		private IEnumerable<String> GetSearchHistory()
		{
			var searchHistory = PreferencesService.GetKey<IEnumerable<String>>(this.preferencesKey);
			// A missing key gives an empty history rather than null.
			if (searchHistory == null)
				searchHistory = new String[] { };

			return searchHistory;
		}

		private void SaveHistory()
		{
			PreferencesService.SetKey(this.preferencesKey, this.History);
		}

		#endregion
	}
}
