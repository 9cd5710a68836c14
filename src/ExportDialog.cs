/*
 * Lists records from the shared Vault in a virtual ListView, filtered by a date range from cbDaten
 * and by the search text, in one of four views picked by radio buttons. Two views show single
 * records, and two show one synthetic row per group key with a count. The Load handler gets the
 * Vault, builds the columns, fills the range choices and runs the first search. suchen_starten
 * fills and sorts anzeigeObjekte and sets VirtualListSize, and objektListe_anzeigen then builds
 * each row on demand. A view change must rebuild the columns before searching again, because the
 * row layout and the comparer's column mapping depend on which view is checked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/**
 * @brief Formular zum Durchsuchen und Filtern der Einträge
 */
public sealed class ExportDialog : BaseForm
{
	/// <summary>
	/// Set in the Load handler and set to null in FormClosing, so every handler that uses it relies
	/// on Load having run.
	/// </summary>
	private Vault venwaltung;
	/** @brief Sammlung aller Elemente */
	private List<Record> objekte = null;
	/// <summary>
	/// Rows currently shown: index i of the virtual list is element i here; only suchen_starten
	/// refills it.
	/// </summary>
	private readonly List<Record> anzeigeObjekte = new List<Record>();
	/// <summary>
	/// Record whose key field equals the search text exactly; if several match, the last one
	/// checked wins.
	/// </summary>
	private Record fokusObjekt = null;
	/// <summary>
	/// Row index of fokusObjekt, set only when that row is drawn; -1 means not drawn yet.
	/// </summary>
	private int fokusAnzeigeObjekt = -1;
	/// <summary>
	/// Rebuilt by vergleicher_setzen on every sort change; the default instance is only used until
	/// the constructor's first sort.
	/// </summary>
	private RecordComparer objektVergleicher = new RecordComparer();
	/// <summary>
	/// Direction flag handed to RecordComparer; reset to true on a new column and toggled on a
	/// repeated one.
	/// </summary>
	private bool vergleicherAbsteigend = true;
	/// <summary>
	/// Column of the last sort, compared in vergleicher_setzen to decide between reset and toggle;
	/// -1 means none.
	/// </summary>
	private int vergleicherSpalte = -1;
	/** Zeitpunkt an dem die letzte Änderung im Suchfeld vorgenommen worden ist. */
	private DateTime letzteSuchfeldAenderung;
	/** Zeigt an ob in der kurzen Zeit nach Änderung die Suche durchgeführt werden muss. */
	private bool sucheAusstehend = false;
	#region Fensterinhalt
	/// <summary>
	/// Owns the timer, so disposing it in Dispose also stops the search delay.
	/// </summary>
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.TextBox suchen;
	private System.Windows.Forms.ListView objektListe;
	private System.Windows.Forms.Button zeigen;
	/// <summary>
	/// Enabled from the start with the default interval, so it ticks all the time and only acts
	/// while a search is pending.
	/// </summary>
	private System.Windows.Forms.Timer aktualisierungsVerzoegerung;
	private System.Windows.Forms.Button verlaengern;
	private System.Windows.Forms.Button zurueckgeben;
	private System.Windows.Forms.RadioButton rbNachDatum;
	private System.Windows.Forms.RadioButton rbAlleNachDatum;
	private System.Windows.Forms.RadioButton rbObjektNachname;
	private System.Windows.Forms.Button ausgeben;
	private System.Windows.Forms.RadioButton rbHinterlegtgruppenAlle;
	private System.Windows.Forms.ComboBox cbDaten;
	private System.Windows.Forms.Label llDaten;
	private System.Windows.Forms.Button clearSearch;
	private System.Windows.Forms.Label anzahlLabel;
	#endregion
	/**
	 * @brief Initialisiert das Formular und die Werte.
	 */
	public ExportDialog()
	{
		InitializeComponent();
		// Runs before Load, while the list is still empty, so this only chooses the comparer:
		// column 0 differs from -1, the direction becomes true, and the default case sorts by the
		// key field as numbers.
		this.objektListe_sortieren(0);
	}
	/// <summary>
	/// Vault change callback; the passed record is ignored and the whole list is fetched and
	/// searched again.
	/// </summary>
	private void objekteAnwenden(Record l)
	{
		this.suchergebnisse_initalisieren();
		this.objektListe.Invalidate();
	}
	private void landeWillkommen(object sender, EventArgs e)
	{
		// Registering here rather than in the constructor pairs with the removal in FormClosing;
		// delegates for the same target and method compare equal, so the new delegate there
		// removes this one.
		this.venwaltung = Vault.GetInstance();
		// Columns must exist before any search, because row building writes widths into
		// Columns[i].
		this.objektListe_initalisieren();
		this.venwaltung.AddItemsChangedHandler(new Vault.ItemsChangedHandler(this.objekteAnwenden));
		this.cbDaten.Items.Clear();
		// 366 × 1000 days reaches far enough back that this first, preselected choice covers every
		// plausible date.
		this.cbDaten.Items.Add(new DateRangeOption(Localizer.GetString(910211045), new TimeSpan(366 * 1000, 0, 0, 00)));
		this.cbDaten.Items.Add(new DateRangeOption(Localizer.GetString(910211063), new TimeSpan(30, 0, 0, 0)));
		this.cbDaten.Items.Add(new DateRangeOption(Localizer.GetString(910211013), new TimeSpan(61, 0, 0, 0)));
		this.cbDaten.Items.Add(new DateRangeOption(Localizer.GetString(910211028), new TimeSpan(92, 0, 0, 0)));
		this.cbDaten.Items.Add(new DateRangeOption(Localizer.GetString(910210987), new TimeSpan(183, 0, 0, 0)));
		this.cbDaten.Items.Add(new DateRangeOption(Localizer.GetString(910211002), new TimeSpan(365, 0, 0, 0)));
		//Jedes Jahr ab dem ersten vorhandenen Jahr bis heute als eigene Auswahl anbieten.
		int start = this.venwaltung.GetFirstYear();
		// A first year of 0 adds no year choices; a first year three years back adds four, up to
		// and including the current year.
		while (start != 0 && start <= DateTime.Now.Year)
		{
			this.cbDaten.Items.Add(new DateRangeOption(start));
			start = start + 1;
		}
		// Changing the index from -1 raises SelectedIndexChanged, which can already search once
		// through cbDaten_Aendern before the explicit call below.
		this.cbDaten.SelectedIndex = 0;
		this.suchergebnisse_initalisieren();
	}
	/**
	 * @brief Daten passend zur Ansicht holen und Suche ausführen lassen.
	 */
	private void suchergebnisse_initalisieren()
	{
		//Daten Holen
		if (this.rbAlleNachDatum.Checked)
			this.objekte = this.venwaltung.GetOverdueItems();
		else
			this.objekte = this.venwaltung.GetTagsSnapshot();

		//Anzeigen
		this.suchen_starten(this.suchen.Text);
		// Processing pending messages lets the list draw its rows, and drawing is the only place
		// that sets fokusAnzeigeObjekt.
		System.Windows.Forms.Application.DoEvents();
		// Reselects the exact match only if its row was drawn; suchen_starten resets the index to
		// -1 first.
		if (this.fokusAnzeigeObjekt > -1)
		{
			this.objektListe.SelectedIndices.Add(this.fokusAnzeigeObjekt);
		}
	}
	/**
	 * @brief Durchsucht alle Objekte nach übereinstimmungen und zeigt diese an.
	 * @param Suchbegriff Der gesuchte Begriff
	 */
	private void suchen_starten(string Suchbegriff)
	{
		try
		{
			// Clearing the focus state here means a stale row from an earlier search is never
			// reselected.
			this.anzeigeObjekte.Clear();
			this.fokusObjekt = null;
			this.fokusAnzeigeObjekt = -1;
			DateRangeOption zeitraum = (DateRangeOption)this.cbDaten.SelectedItem;
			// Record views filter each record by date and search text; the grouped views count
			// records per key and search the group rows.
			if (this.rbNachDatum.Checked || this.rbAlleNachDatum.Checked)
			{
				foreach (Record l in this.objekte)
				{
					//Ist aufgrund des Zeitraums und des Suchbegriffs zutreffend
					if (zeitraum.Includes(l.Get(Localizer.GetString(910209075))) && this.venwaltung.MatchesSearchTerms(l, Suchbegriff))
					{
						this.anzeigeObjekte.Add(l);
						// Only records that passed both filters can become the focus record.
						if (l.Get(Localizer.GetString(910209058)) == Suchbegriff)
						{
							this.fokusObjekt = l;
						}
					}
				}
			}
			else
			{
				//Anzahl der Einträge je Gruppe ermitteln
				Dictionary<string, int> anzahlen = new Dictionary<string, int>();
				foreach (Record l in this.objekte)
				{
					if (zeitraum.Includes(l.Get(Localizer.GetString(910209075))))
					{
						// Folder view groups by the folder field, the other grouped view by the
						// key field; trimming merges keys that differ only in outer spaces, so
						// "A", "A " and "B" give A = 2 and B = 1.
						string schluessel = (this.rbHinterlegtgruppenAlle.Checked ? l.Get(Localizer.GetString(910209266)) : l.Get(Localizer.GetString(910209058))).Trim();
						int anzahl;
						if (anzahlen.TryGetValue(schluessel, out anzahl))
						{
							anzahlen[schluessel] = anzahl + 1;
						}
						else
						{
							anzahlen[schluessel] = 1;
						}
					}
				}

				//Je Gruppe einen Eintrag bilden
				foreach (KeyValuePair<string, int> paar in anzahlen)
				{
					// One synthetic record per group; its extra fields come from the Tags or
					// Folders entry, or from a new Record named by the key when no entry exists,
					// so a missing entry still yields a row.
					Record eintrag = new Record(Localizer.GetString(910210954));
					if (this.rbObjektNachname.Checked)
					{
						eintrag.Set(Localizer.GetString(910209058), paar.Key);
						Record tag = this.venwaltung.Tags.GetEntry(paar.Key) ?? new Record(paar.Key);
						eintrag.Set(Localizer.GetString(910209289), tag.Get(Localizer.GetString(910209289)));
						eintrag.Set(Localizer.GetString(910210946), tag.Get(Localizer.GetString(910210946)));
					}
					else
					{
						eintrag.Set(Localizer.GetString(910209266), paar.Key);
						eintrag.Set(Localizer.GetString(910209244), (this.venwaltung.Folders.GetEntry(paar.Key) ?? new Record(paar.Key)).Get(Localizer.GetString(910209244)));
					}
					// The search text is tested against the group row's own fields, not against
					// its members; the count is stored only for rows that are kept.
					if (this.venwaltung.MatchesSearchTerms(eintrag, Suchbegriff))
					{
						eintrag.Set(Localizer.GetString(910210966), paar.Value.ToString());
						this.anzeigeObjekte.Add(eintrag);
					}
				}
			}

			this.anzeigeObjekte.Sort(this.objektVergleicher);
			// The list asks for rows 0 to Count − 1 through RetrieveVirtualItem; a size of 0 shows
			// nothing.
			this.objektListe.VirtualListSize = this.anzeigeObjekte.Count;
			if (this.rbNachDatum.Checked || this.rbAlleNachDatum.Checked)
			{
				// Shows the count only in record views, choosing the singular text when Count is
				// exactly 1.
				this.anzahlLabel.Text = this.anzeigeObjekte.Count.ToString() +
					(this.anzeigeObjekte.Count == 1 ? Localizer.GetString(910210676) : Localizer.GetString(910210660));
			}
			else
			{
				this.anzahlLabel.Text = string.Empty;
			}

			this.objektListe.Invalidate();
		}
		catch { }
	}

	/** @brief Liefert die Zeile zum angefragten Index der virtuellen Liste. */
	private void objektListe_anzeigen(object sender, RetrieveVirtualItemEventArgs e)
	{
		//überprüfen ob der angefrage Index ein Element zurückliefern kann.
		if (e.ItemIndex >= this.anzeigeObjekte.Count)
		{
			// A request past the end can come while the size is changing, so a blank item answers
			// it instead of an index error.
			e.Item = new ListViewItem();
			return;
		}
		bool abgelaufen = false;
		bool ueberschritten = false;

		//Spalten ermittlen
		Record l = this.anzeigeObjekte[e.ItemIndex];
		List<string> spalten = new List<string>();
		if (this.rbNachDatum.Checked)
		{
			spalten.AddRange(new string[] {
				l.Get(Localizer.GetString(910209058)),
				l.Get(Localizer.GetString(910209289)),
				l.Get(Localizer.GetString(910210946)),
				l.Get(Localizer.GetString(910209075)),
				l.Get(Localizer.GetString(910209866)),
				l.Get(Localizer.GetString(910209054)),
				l.Get(Localizer.GetString(910210635)),
			});
			// Index 4 is the fifth column, present only in this view. If it is empty, the row is
			// marked when IsExpired says so for index 5; otherwise both are parsed and the row is
			// marked when index 4 lies after index 5.
			if (spalten[4].Length == 0)
			{
				abgelaufen = Vault.IsExpired(spalten[5]);
			}
			else
			{
				ueberschritten = DateTime.Parse(spalten[4]) > DateTime.Parse(spalten[5]);
			}
		}
		else if (this.rbAlleNachDatum.Checked)
		{
			spalten.AddRange(new string[] {
				l.Get(Localizer.GetString(910209058)),
				l.Get(Localizer.GetString(910209289)),
				l.Get(Localizer.GetString(910210946)),
				l.Get(Localizer.GetString(910209075)),
				l.Get(Localizer.GetString(910209054)),
				l.Get(Localizer.GetString(910210635)),
			});
		}
		else if (this.rbObjektNachname.Checked)
		{
			spalten.AddRange(new string[] {
				l.Get(Localizer.GetString(910209058)),
				l.Get(Localizer.GetString(910209289)),
				l.Get(Localizer.GetString(910210946)),
				l.Get(Localizer.GetString(910210966)),
			});
		}
		else if (this.rbHinterlegtgruppenAlle.Checked)
		{
			spalten.AddRange(new string[] {
				l.Get(Localizer.GetString(910209266)),
				l.Get(Localizer.GetString(910209244)),
				l.Get(Localizer.GetString(910210966)),
			});
		}

		//neues ListViewItem erstellen
		e.Item = new ListViewItem(spalten.ToArray());
		// Both flags stay false outside the first record view, so colouring happens only there.
		if (abgelaufen)
		{
			e.Item.BackColor = Color.Red;
			e.Item.ForeColor = Color.White;
		}
		else if (ueberschritten)
		{
			e.Item.BackColor = Color.Yellow;
		}

		//Letzte Übereintstimmung anzeigen
		if (object.ReferenceEquals(l, this.fokusObjekt))
		{
			this.fokusAnzeigeObjekt = e.ItemIndex;
		}

		//Spaltenbreite an den Inhalt anpassen
		for (int i = 0; i < spalten.Count; i++)
		{
			// Widths only grow, with 5 pixels of padding; the column count built per view equals
			// the length of spalten: 7, 6, 4 or 3.
			int breite = TextRenderer.MeasureText(spalten[i], this.objektListe.Font).Width + 5;
			if (breite > this.objektListe.Columns[i].Width)
			{
				this.objektListe.Columns[i].Width = breite;
			}
		}
	}
	/** @brief Stellt den Vergleicher passend zur ausgewählten Spalte ein. */
	private void vergleicher_setzen(int spalte)
	{
		if (spalte != this.vergleicherSpalte)
		{
			this.vergleicherAbsteigend = true;
		}
		else
		{
			this.vergleicherAbsteigend = !this.vergleicherAbsteigend;
		}

		string schluessel;
		RecordComparer.SortMode modus;
		if (this.rbNachDatum.Checked || this.rbAlleNachDatum.Checked)
		{
			//In der Ansicht "Alle" fehlt die fünfte Spalte
			if (this.rbAlleNachDatum.Checked && spalte > 3)
			{
				spalte++;
			}
			switch (spalte)
			{
				case 1:
					schluessel = Localizer.GetString(910209289);
					modus = RecordComparer.SortMode.Text;
					break;
				case 2:
					schluessel = Localizer.GetString(910210946);
					modus = RecordComparer.SortMode.Text;
					break;
				case 3:
					schluessel = Localizer.GetString(910209075);
					modus = RecordComparer.SortMode.Date;
					break;
				case 4:
					schluessel = Localizer.GetString(910209866);
					modus = RecordComparer.SortMode.Date;
					break;
				case 5:
					schluessel = Localizer.GetString(910209054);
					modus = RecordComparer.SortMode.Date;
					break;
				case 6:
					schluessel = Localizer.GetString(910210635);
					modus = RecordComparer.SortMode.Text;
					break;
				default:
					schluessel = Localizer.GetString(910209058);
					modus = RecordComparer.SortMode.Number;
					break;
			}
		}
		else
		{
			//In der Ordneransicht fehlt die dritte Spalte
			if (this.rbHinterlegtgruppenAlle.Checked && spalte > 1)
			{
				spalte++;
			}
			switch (spalte)
			{
				case 1:
					schluessel = this.rbHinterlegtgruppenAlle.Checked ? Localizer.GetString(910209244) : Localizer.GetString(910209289);
					modus = RecordComparer.SortMode.Text;
					break;
				case 2:
					schluessel = Localizer.GetString(910210946);
					modus = RecordComparer.SortMode.Text;
					break;
				case 3:
					schluessel = Localizer.GetString(910210966);
					modus = RecordComparer.SortMode.Number;
					break;
				default:
					schluessel = this.rbHinterlegtgruppenAlle.Checked ? Localizer.GetString(910209266) : Localizer.GetString(910209058);
					modus = RecordComparer.SortMode.Number;
					break;
			}
		}
		this.objektVergleicher = new RecordComparer(schluessel, modus, this.vergleicherAbsteigend);
	}
	/** @brief Sortiert die Werte nach der ausgewählten spalte. */
	private void objektListe_sortieren(int spalte)
	{
		// Sorts without redrawing; callers invalidate the list.
		this.vergleicher_setzen(spalte);
		this.anzeigeObjekte.Sort(this.objektVergleicher);
	}
	/** @brief Sortiert nach der angeklickten Spalte. */
	private void objektListe_klick(object sender, ColumnClickEventArgs e)
	{
		// The column is stored after sorting so vergleicher_setzen compares against the previous
		// click; the start value -1 becomes 0, so a first click on column 0 toggles.
		if (this.vergleicherSpalte < 0)
		{
			this.vergleicherSpalte = 0;
		}

		this.objektListe_sortieren(e.Column);
		this.vergleicherSpalte = e.Column;
		this.objektListe.Invalidate();
	}
	#region Timer und Suche
	/** @brief Funktion zum Aktualisieren der Anzeige anhand der Änderungen in den Sucheinstellungen. */
	private void sucheinstellungen_aendert(object sender, EventArgs e)
	{
		// CheckedChanged fires on both the button that loses the check and the one that gains it;
		// each view handler reacts only when its own button is checked, so one switch rebuilds
		// once.
		if (this.rbAlleNachDatum.Checked)
		{
			this.ansicht_wechseln();
		}
	}
	/** @brief Baut die Liste für die gewählte Ansicht neu auf und sucht erneut. */
	private void ansicht_wechseln()
	{
		// Columns first: resetting VirtualListSize and the view's default comparer must come
		// before the new rows are fetched and sorted.
		this.objektListe_initalisieren();
		this.suchergebnisse_initalisieren();
	}
	private void suchfeld_AenderungStart(object sender, EventArgs e)
	{
		// Only marks the search as pending; the timer runs it, so fast typing does not search on
		// every key.
		this.letzteSuchfeldAenderung = DateTime.Now;
		sucheAusstehend = true;

		// Non-blank text tints the field as a visible hint that a filter is active.
		this.suchen.BackColor = this.suchen.Text.Trim().Length > 0 ? Color.Pink : Color.White;
	}
	private void suchfeld_AenderungTick(object sender, EventArgs e)
	{
		if (!this.sucheAusstehend)
			return;
		DateTime jetzt = DateTime.Now;

		//Auf 250 Millisekunden warten
		if (jetzt > this.letzteSuchfeldAenderung.AddMilliseconds(250))
		{
			this.sucheAusstehend = false;
			this.suchergebnisse_initalisieren();
		}
	}
	private void cbDaten_Aendern(object sender, EventArgs e)
	{
		this.suchergebnisse_initalisieren();
	}
	#endregion
	#region Button Events
	private void zurueckgeben_Click(object sender, EventArgs e)
	{
		if (this.objektListe.SelectedIndices.Count > 0)
		{
			// The list is searched again afterwards because the action can change the records.
			UiHelper.OpenReturnWith(true, this.anzeigeObjekte[this.objektListe.SelectedIndices[0]].Get(Localizer.GetString(910209058)));
			this.suchergebnisse_initalisieren();
		}
	}
	private void verlaengern_Click(object sender, EventArgs e)
	{
		if (this.objektListe.SelectedIndices.Count > 0)
		{
			UiHelper.OpenRenewWith(true, this.anzeigeObjekte[this.objektListe.SelectedIndices[0]].Get(Localizer.GetString(910209058)));
			this.suchergebnisse_initalisieren();
		}
	}
	private void ausgeben_Click(object sender, EventArgs e)
	{
		//Läuft nur ab wenn tatsächlich eine Auswahl getroffen worden ist.
		if (this.objektListe.SelectedIndices.Count > 0)
		{
			bool nachOrdner = this.rbHinterlegtgruppenAlle.Checked;
			string name = this.anzeigeObjekte[this.objektListe.SelectedIndices[0]].Get(Localizer.GetString(910209058));
			// The same key field value goes to the first argument in the folder view and to the
			// second one otherwise.
			UiHelper.OpenHandOutWith(true, nachOrdner ? name : null, nachOrdner ? null : name);
		}
	}
	private void zeigen_Click(object sender, EventArgs e)
	{
		//Läuft nur ab wenn tatsächlich eine Auswahl getroffen worden ist.
		if (this.objektListe.SelectedIndices.Count > 0)
		{
			// Also wired to double clicks on the list, so the selection check matters there as
			// well.
			if (this.rbHinterlegtgruppenAlle.Checked)
			{
				UiHelper.OpenChildForm(true).SelectFirstView(this.anzeigeObjekte[this.objektListe.SelectedIndices[0]].Get(Localizer.GetString(910209266)));
			}
			else
			{
				UiHelper.OpenChildForm(true).SelectSecondView(this.anzeigeObjekte[this.objektListe.SelectedIndices[0]].Get(Localizer.GetString(910209058)));
			}
		}
	}
	#endregion
	#region Inhalt bilden
	private void objektListe_initalisieren()
	{
		this.objektListe.BeginUpdate();
		// Setting the size to 0 first keeps the list from asking for rows while its columns are
		// rebuilt. A virtual list holds no items, so only the columns are cleared: Mono refuses
		// Items.Clear on a virtual list.
		this.objektListe.VirtualListSize = 0;	//Alle bisherigen Elemente entfernen lassen
		this.anzahlLabel.Text = String.Empty;
		this.objektListe.Columns.Clear();

		//Spalten bilden
		List<string> spaltenNamen = new List<string>();
		// The first header is added in every view and holds the key column.
		spaltenNamen.Add(Localizer.GetString(910209329));
		if (this.rbNachDatum.Checked || this.rbAlleNachDatum.Checked)
		{
			spaltenNamen.AddRange(new string[] {
				Localizer.GetString(910209289),
				Localizer.GetString(910210946),
				Localizer.GetString(910210655),
			});
			if (this.rbNachDatum.Checked)
			{
				// This column appears only in the first record view, matching spalten[4] in
				// objektListe_anzeigen.
				spaltenNamen.Add(Localizer.GetString(910210602));
			}
			spaltenNamen.AddRange(new string[] {
				Localizer.GetString(910210617),
				Localizer.GetString(910210564),
			});
		}
		else
		{
			if (this.rbObjektNachname.Checked)
			{
				spaltenNamen.AddRange(new string[] {
					Localizer.GetString(910209289),
					Localizer.GetString(910210946)
				});
			}
			else
			{
				spaltenNamen.Add(Localizer.GetString(910209244));
			}
			spaltenNamen.Add(Localizer.GetString(910210966));	//Anzahl
		}

		//Spalten hinzufügen
		foreach (string c in spaltenNamen)
		{
			this.objektListe.Columns.Add(c);
		}

		//Breite anpassen
		foreach (ColumnHeader ch in this.objektListe.Columns)
		{
			// Each column is sized to its header text. A width of -2 does that on Windows, but
			// Mono also measures the items for it, which a virtual list cannot enumerate.
			ch.Width = TextRenderer.MeasureText(ch.Text, this.objektListe.Font).Width + 5;
		}

		//fertig
		this.objektListe.EndUpdate();

		//Nach Vorbelegung sortieren
		if (rbObjektNachname.Checked)
		{
			// Setting vergleicherSpalte to the same column makes vergleicher_setzen toggle the
			// true flag to false, so these views start with the direction flag false; column 3
			// here is the count.
			this.vergleicherSpalte = 3;
			this.vergleicherAbsteigend = true;
			vergleicher_setzen(3);
		}
		else if (rbHinterlegtgruppenAlle.Checked)
		{
			this.vergleicherSpalte = 2;
			this.vergleicherAbsteigend = true;
			// Column 2 is shifted to case 3, the count, for the folder view.
			vergleicher_setzen(2);
		}
		else if (rbNachDatum.Checked)
		{
			this.vergleicherSpalte = 3;
			this.vergleicherAbsteigend = true;
			vergleicher_setzen(3);
		}
		else
		{
			// With -1 stored, column 4 counts as new, the flag stays true, and the shift maps it
			// to case 5.
			this.vergleicherSpalte = -1;
			this.vergleicher_setzen(4);
		}
	}
	#endregion
	/** @brief Wechselt zur Ansicht nach Datum und setzt den Suchtext. */
	internal void ShowSearch(string suche)
	{
		// Checking the button rebuilds the view through its handler unless it was already checked;
		// setting the text starts the delayed search.
		this.rbNachDatum.Checked = true;
		this.suchen.Text = suche;
	}
	public override void FocusSearch()
	{
		this.suchen.Focus();
	}
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}

		base.Dispose(disposing);
	}

	/** @brief Löscht die Suchabfrage */
	private void clearSearch_Click(object sender, EventArgs e)
	{
		// Clearing the text raises TextChanged, so the full list comes back through the delayed
		// search.
		this.suchen.Text = string.Empty;
		this.suchen.Focus();
	}

	/**
	 * @brief Erstellt die Komponenten des Fensters
	 */
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.suchen = new System.Windows.Forms.TextBox();
		this.objektListe = new System.Windows.Forms.ListView();
		this.zeigen = new System.Windows.Forms.Button();
		this.verlaengern = new System.Windows.Forms.Button();
		this.zurueckgeben = new System.Windows.Forms.Button();
		this.ausgeben = new System.Windows.Forms.Button();
		this.aktualisierungsVerzoegerung = new System.Windows.Forms.Timer(this.components);
		this.rbNachDatum = new System.Windows.Forms.RadioButton();
		this.rbAlleNachDatum = new System.Windows.Forms.RadioButton();
		this.rbObjektNachname = new System.Windows.Forms.RadioButton();
		this.rbHinterlegtgruppenAlle = new System.Windows.Forms.RadioButton();
		this.cbDaten = new System.Windows.Forms.ComboBox();
		this.llDaten = new System.Windows.Forms.Label();
		this.clearSearch = new System.Windows.Forms.Button();
		this.anzahlLabel = new System.Windows.Forms.Label();
		this.SuspendLayout();
		// 
		// suchen
		// 
		this.suchen.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
		| System.Windows.Forms.AnchorStyles.Right)));
		this.suchen.Location = new System.Drawing.Point(12, 35);
		this.suchen.Name = Localizer.GetString(910210583);
		this.suchen.Size = new System.Drawing.Size(240, 20);
		this.suchen.TabIndex = 2;
		this.suchen.TextChanged += new System.EventHandler(this.suchfeld_AenderungStart);
		// 
		// objektListe
		// 
		this.objektListe.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
		| System.Windows.Forms.AnchorStyles.Left) 
		| System.Windows.Forms.AnchorStyles.Right)));
		this.objektListe.FullRowSelect = true;
		this.objektListe.HideSelection = false;
		this.objektListe.Location = new System.Drawing.Point(12, 62);
		this.objektListe.MultiSelect = false;
		this.objektListe.Name = Localizer.GetString(910210787);
		this.objektListe.Size = new System.Drawing.Size(526, 351);
		this.objektListe.TabIndex = 3;
		this.objektListe.UseCompatibleStateImageBehavior = false;
		this.objektListe.View = System.Windows.Forms.View.Details;
		this.objektListe.VirtualMode = true;
		this.objektListe.SelectedIndexChanged += new System.EventHandler(delegate(object sender, EventArgs e) {
			bool auswahl = this.objektListe.SelectedIndices.Count > 0;
			if (auswahl) {
				if (!this.rbHinterlegtgruppenAlle.Checked) {
					Record l = this.venwaltung.FindFolder(this.anzeigeObjekte[this.objektListe.SelectedIndices[0]].Get(Localizer.GetString(910209058)));
					this.verlaengern.Enabled =
					this.zurueckgeben.Enabled = 
					!(null == l);
					this.ausgeben.Enabled = null == l;
				}
			} else {
				this.verlaengern.Enabled =
				this.zurueckgeben.Enabled =
				this.ausgeben.Enabled = false;
			}
			this.zeigen.Enabled = auswahl;
		});
		this.objektListe.DoubleClick += new System.EventHandler(this.zeigen_Click);
		this.objektListe.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.objektListe_klick);
		this.objektListe.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.objektListe_anzeigen);
		// 
		// verlaengern
		// 
		this.verlaengern.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.verlaengern.Enabled = false;
		this.verlaengern.Location = new System.Drawing.Point(382, 419);
		this.verlaengern.Name = Localizer.GetString(910210803);
		this.verlaengern.Size = new System.Drawing.Size(75, 23);
		this.verlaengern.TabIndex = 18;
		this.verlaengern.Text = Localizer.GetString(910210779);
		this.verlaengern.UseVisualStyleBackColor = true;
		this.verlaengern.Click += new System.EventHandler(this.verlaengern_Click);
		// 
		// zurueckgeben
		// 
		this.zurueckgeben.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.zurueckgeben.Enabled = false;
		this.zurueckgeben.Location = new System.Drawing.Point(301, 419);
		this.zurueckgeben.Name = Localizer.GetString(910210724);
		this.zurueckgeben.Size = new System.Drawing.Size(75, 23);
		this.zurueckgeben.TabIndex = 16;
		this.zurueckgeben.Text = Localizer.GetString(910210602);
		this.zurueckgeben.UseVisualStyleBackColor = true;
		this.zurueckgeben.Click += new System.EventHandler(this.zurueckgeben_Click);
		// 
		// ausgeben
		// 
		this.ausgeben.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.ausgeben.Enabled = false;
		this.ausgeben.Location = new System.Drawing.Point(463, 419);
		this.ausgeben.Name = Localizer.GetString(910210739);
		this.ausgeben.Size = new System.Drawing.Size(75, 23);
		this.ausgeben.TabIndex = 13;
		this.ausgeben.Text = Localizer.GetString(910210712);
		this.ausgeben.UseVisualStyleBackColor = true;
		this.ausgeben.Click += new System.EventHandler(this.ausgeben_Click);
		// 
		// aktualisierungsVerzoegerung
		// 
		this.aktualisierungsVerzoegerung.Enabled = true;
		this.aktualisierungsVerzoegerung.Tick += new System.EventHandler(this.suchfeld_AenderungTick);
		// 
		// rbNachDatum
		// 
		this.rbNachDatum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.rbNachDatum.AutoSize = true;
		this.rbNachDatum.Location = new System.Drawing.Point(162, 12);
		this.rbNachDatum.Name = Localizer.GetString(910211432);
		this.rbNachDatum.Size = new System.Drawing.Size(90, 17);
		this.rbNachDatum.TabIndex = 6;
		this.rbNachDatum.Text = Localizer.GetString(910211441);
		this.rbNachDatum.UseVisualStyleBackColor = true;
		this.rbNachDatum.CheckedChanged += new System.EventHandler(delegate(object sender, EventArgs e) {
			if (this.rbNachDatum.Checked) {
				this.ansicht_wechseln();
			}
		});
		// 
		// rbAlleNachDatum
		// 
		this.rbAlleNachDatum.AutoSize = true;
		this.rbAlleNachDatum.Checked = true;
		this.rbAlleNachDatum.Location = new System.Drawing.Point(12, 12);
		this.rbAlleNachDatum.Name = Localizer.GetString(910211423);
		this.rbAlleNachDatum.Size = new System.Drawing.Size(112, 17);
		this.rbAlleNachDatum.TabIndex = 7;
		this.rbAlleNachDatum.TabStop = true;
		this.rbAlleNachDatum.Text = Localizer.GetString(910211388);
		this.rbAlleNachDatum.UseVisualStyleBackColor = true;
		this.rbAlleNachDatum.CheckedChanged += new System.EventHandler(this.sucheinstellungen_aendert);
		// 
		// rbObjektNachname
		// 
		this.rbObjektNachname.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.rbObjektNachname.AutoSize = true;
		this.rbObjektNachname.Location = new System.Drawing.Point(260, 12);
		this.rbObjektNachname.Name = Localizer.GetString(910211333);
		this.rbObjektNachname.Size = new System.Drawing.Size(140, 17);
		this.rbObjektNachname.TabIndex = 8;
		this.rbObjektNachname.Text = Localizer.GetString(910211556);
		this.rbObjektNachname.UseVisualStyleBackColor = true;
		this.rbObjektNachname.CheckedChanged += new System.EventHandler(delegate(object sender, EventArgs e) {
			if (this.rbObjektNachname.Checked) {
				this.ansicht_wechseln();
			}
		});
		// 
		// zeigen
		// 
		this.zeigen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.zeigen.Enabled = false;
		this.zeigen.Location = new System.Drawing.Point(12, 419);
		this.zeigen.Name = Localizer.GetString(910211531);
		this.zeigen.Size = new System.Drawing.Size(75, 23);
		this.zeigen.TabIndex = 19;
		this.zeigen.Text = Localizer.GetString(910211543);
		this.zeigen.UseVisualStyleBackColor = true;
		this.zeigen.Click += new System.EventHandler(this.zeigen_Click);
		// 
		// rbHinterlegtgruppenAlle
		// 
		this.rbHinterlegtgruppenAlle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.rbHinterlegtgruppenAlle.AutoSize = true;
		this.rbHinterlegtgruppenAlle.Location = new System.Drawing.Point(406, 12);
		this.rbHinterlegtgruppenAlle.Name = Localizer.GetString(910211493);
		this.rbHinterlegtgruppenAlle.Size = new System.Drawing.Size(132, 17);
		this.rbHinterlegtgruppenAlle.TabIndex = 20;
		this.rbHinterlegtgruppenAlle.Text = Localizer.GetString(910211461);
		this.rbHinterlegtgruppenAlle.UseVisualStyleBackColor = true;
		this.rbHinterlegtgruppenAlle.CheckedChanged += new System.EventHandler(delegate(object sender, EventArgs e) {
			if (this.rbHinterlegtgruppenAlle.Checked) {
				this.ansicht_wechseln();
			}
		});
		// 
		// cbDaten
		// 
		this.cbDaten.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.cbDaten.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbDaten.FormattingEnabled = true;
		this.cbDaten.Location = new System.Drawing.Point(366, 35);
		this.cbDaten.Name = Localizer.GetString(910211179);
		this.cbDaten.Size = new System.Drawing.Size(172, 21);
		this.cbDaten.TabIndex = 21;
		this.cbDaten.SelectedIndexChanged += new System.EventHandler(this.cbDaten_Aendern);
		// 
		// llDaten
		// 
		this.llDaten.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.llDaten.AutoSize = true;
		this.llDaten.Location = new System.Drawing.Point(309, 38);
		this.llDaten.Name = Localizer.GetString(910209564);
		this.llDaten.Size = new System.Drawing.Size(51, 13);
		this.llDaten.TabIndex = 22;
		this.llDaten.Text = Localizer.GetString(910211187);
		// 
		// clearSearch
		// 
		this.clearSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.clearSearch.BackgroundImage = Resources.GetClearImage();
		this.clearSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.clearSearch.Location = new System.Drawing.Point(258, 40);
		this.clearSearch.Name = Localizer.GetString(910209481);
		this.clearSearch.Size = new System.Drawing.Size(11, 10);
		this.clearSearch.TabIndex = 23;
		this.clearSearch.UseVisualStyleBackColor = true;
		this.clearSearch.Click += new System.EventHandler(this.clearSearch_Click);
		// 
		// anzahlLabel
		// 
		this.anzahlLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
		| System.Windows.Forms.AnchorStyles.Right)));
		this.anzahlLabel.Location = new System.Drawing.Point(93, 424);
		this.anzahlLabel.Name = Localizer.GetString(910211139);
		this.anzahlLabel.Size = new System.Drawing.Size(202, 18);
		this.anzahlLabel.TabIndex = 24;
		this.anzahlLabel.Text = Localizer.GetString(910211155);
		this.anzahlLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
		// 
		// ExportDialog
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(550, 454);
		this.Controls.Add(this.anzahlLabel);
		this.Controls.Add(this.clearSearch);
		this.Controls.Add(this.llDaten);
		this.Controls.Add(this.cbDaten);
		this.Controls.Add(this.rbHinterlegtgruppenAlle);
		this.Controls.Add(this.objektListe);
		this.Controls.Add(this.zeigen);
		this.Controls.Add(this.zurueckgeben);
		this.Controls.Add(this.verlaengern);
		this.Controls.Add(this.rbObjektNachname);
		this.Controls.Add(this.rbAlleNachDatum);
		this.Controls.Add(this.rbNachDatum);
		this.Controls.Add(this.ausgeben);
		this.Controls.Add(this.suchen);
		this.Icon = Resources.GetIcon();
		this.MinimumSize = new System.Drawing.Size(524, 189);
		this.Name = Localizer.GetString(910211115);
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = Localizer.GetString(910211124);
		this.Load += new System.EventHandler(this.landeWillkommen);
		this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(delegate(object sender, System.Windows.Forms.FormClosingEventArgs e) {
			this.venwaltung.InvalidateAll();
			this.venwaltung.RemoveItemsChangedHandler(new Vault.ItemsChangedHandler(this.objekteAnwenden));
			this.objekte = null;
			this.venwaltung = null;
		});
		this.ResumeLayout(false);
		this.PerformLayout();

	}

	/** @brief Auswahl eines Zeitraums bzw. eines Jahres für die Anzeige */
	private sealed class DateRangeOption
	{
		/// <summary>
		/// Shown text, used by the ComboBox through ToString.
		/// </summary>
		public string Label;
		public TimeSpan Period;
		/// <summary>
		/// 0 means a period counted back from now; any other value means that calendar year.
		/// </summary>
		public int Year;

		public DateRangeOption(string Label, TimeSpan Period)
		{
			this.Label = Label;
			this.Period = Period;
		}
		public DateRangeOption(int Year)
		{
			this.Label = Year.ToString();
			this.Year = Year;
		}

		public override string ToString()
		{
			return this.Label;
		}
		public bool Includes(string datum)
		{
			// A relative range runs from now minus Period to now, so 30 days covers the last 30 ×
			// 24 hours.
			if (Year == 0)
			{
				DateTime start = DateTime.Now - this.Period;
				DateTime stop = DateTime.Now;
				// The current culture reads the date. Empty or unreadable text lies in no range.
				if (!DateTime.TryParse(datum, out DateTime matcher)) return false;
				return start <= matcher && matcher <= stop;

			}
			else
			{
				// A year range runs from 1 January to 31 December of that year, both bounds
				// inclusive.
				DateTime start = new DateTime(Year, 1, 1);
				DateTime stop = new DateTime(Year, 12, 31);
				if (!DateTime.TryParse(datum, out DateTime matcher)) return false;
				return start <= matcher && matcher <= stop;
			}
		}
	}
}
