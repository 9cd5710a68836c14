/*
 * Drives the information window. The loaded text is kept as a template, and UpdateHtml rebuilds
 * the label from it by replacing marker strings with a random entry from a pair list, the version,
 * registration details and the current year. Clickable ranges are then added over known
 * substrings. The More button opens the registration dialog and then refreshes the text, so a new
 * activation shows at once.
 */
#region

using System;
using System.Reflection;
using System.Windows.Forms;

#endregion

/// <summary>
///     The information form class.
/// </summary>
public sealed partial class MainForm2 : Form
{
    #region Fields

    /// <summary>
    /// Unmodified label text captured in the Load handler; UpdateHtml restarts from it so repeated
    /// refreshes do not compound replacements.
    /// </summary>
    private string _template;

    /// <summary>
    /// Entries are used in pairs: an even index holds the text shown, and the following odd index
    /// holds the link target for that text.
    /// </summary>
    private string[] _licenses = new[]
    {
        Localizer.GetString(910205213), Localizer.GetString(910205423),
        Localizer.GetString(910205384), Localizer.GetString(910205401),
        Localizer.GetString(910205364), Localizer.GetString(910205321),
        Localizer.GetString(910205028), Localizer.GetString(910205044),
        Localizer.GetString(910205019), Localizer.GetString(910204962),
        Localizer.GetString(910204957),
        Localizer.GetString(910205167),
        Localizer.GetString(910205128), Localizer.GetString(910205100),
        Localizer.GetString(910205060),
        Localizer.GetString(910205083), Localizer.GetString(910205808),
        Localizer.GetString(910205789),
        Localizer.GetString(910205754), Localizer.GetString(910205726),
        Localizer.GetString(910205949),
        Localizer.GetString(910205903), Localizer.GetString(910205868),
        Localizer.GetString(910205883),
        Localizer.GetString(910205509), Localizer.GetString(910205523),
        Localizer.GetString(910205442),
        Localizer.GetString(910205673), Localizer.GetString(910205637),
        Localizer.GetString(910205659),
        Localizer.GetString(910205623), Localizer.GetString(910205571),
        Localizer.GetString(910206334),
        Localizer.GetString(910206279), Localizer.GetString(910206251),
        Localizer.GetString(910206271),
        Localizer.GetString(910206232), Localizer.GetString(910206436),
        Localizer.GetString(910206411),
        Localizer.GetString(910206417), Localizer.GetString(910206395),
        Localizer.GetString(910206339)
    };

    #endregion

    #region Construction

    /// <summary>
    ///     Default constructor.
    /// </summary>
    public MainForm2()
    {
        InitializeComponent();
    }

    #endregion

    #region Events

    private void OnLinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // LinkData is set to a string for every link that UpdateHtml adds, so the cast matches
        // those links.
        GoTo((string) e.Link.LinkData);
    }

    /// <summary>
    ///     Redirects the User to the specified address.
    /// </summary>
    /// <param name="destination">The destination.</param>
    private static void GoTo(string destination)
    {
        // Hands the target to the shell, which opens it with the associated program.
        System.Diagnostics.Process.Start(destination);
    }

    private void UpdateHtml()
    {
        {
            // ReSharper disable PossibleNullReferenceException
            lnk_Info.Text = _template;
            // Old link ranges are cleared because the text length changes and stale ranges would
            // point at the wrong characters.
            lnk_Info.Links.Clear();

            // The More button is shown only while the product is not activated.
            btn_More.Visible = !Licensing.IsActivated();

            var l_Random = new Random();
            // Picks a pair, not an entry: with 42 entries Next(21) gives 0 to 20, and index 3
            // selects entries 6 and 7.
            var l_Index = l_Random.Next(_licenses.Length / 2);

            lnk_Info.Text = lnk_Info.Text.Replace(Localizer.GetString(910206078), _licenses[l_Index*2]);

            lnk_Info.Text = lnk_Info.Text
                .Replace(Localizer.GetString(910210816),
                    Assembly.GetExecutingAssembly().GetName().Version.ToString(3));
            // Customer text is added only when activated, using the registration code or a
            // fallback string when that code is null.
            var l_Customer = Licensing.IsActivated()
                ? Localizer.GetString(910206030) +
                  (Licensing.GetRegistrationCode() ?? Localizer.GetString(910206032))
                : string.Empty;
            lnk_Info.Text = lnk_Info.Text.Replace(Localizer.GetString(910205986), l_Customer);
            lnk_Info.Text = lnk_Info.Text
                .Replace(Localizer.GetString(910210832), DateTime.Now.Year.ToString());
            lnk_Info.Text = lnk_Info.Text
                .Replace(Localizer.GetString(910210896), Localizer.GetString(910210848));

            var l_Link = Localizer.GetString(910206002);
            // Only the first occurrence of each substring becomes a link, and a missing substring
            // adds no link.
            var l_Id = lnk_Info.Text.IndexOf(l_Link);
            if (l_Id > -1)
            {
                lnk_Info.Links.Add(l_Id, l_Link.Length, Localizer.GetString(910205958));
            }

            l_Link = Localizer.GetString(910206186);
            l_Id = lnk_Info.Text.IndexOf(l_Link);
            if (l_Id > -1)
            {
                lnk_Info.Links.Add(l_Id, l_Link.Length, Localizer.GetString(910206202));
            }

            l_Link = Localizer.GetString(910210848);
            l_Id = lnk_Info.Text.IndexOf(l_Link);
            if (l_Id > -1)
            {
                // For this substring, the visible text is also the link target.
                lnk_Info.Links.Add(l_Id, l_Link.Length, l_Link);
            }

            l_Link = Localizer.GetString(910206168);
            l_Id = lnk_Info.Text.IndexOf(l_Link);
            if (l_Id > -1)
            {
                lnk_Info.Links.Add(l_Id, l_Link.Length, Localizer.GetString(910206132));
            }

            l_Link = _licenses[l_Index*2];
            l_Id = lnk_Info.Text.IndexOf(l_Link);
            if (l_Id > -1)
            {
                lnk_Info.Links.Add(l_Id, l_Link.Length,
                    _licenses[l_Index*2 + 1]);
            }
        }
    }

    private void OnOkClick(object sender, EventArgs e)
    {
        Close();
    }

    private void OnMoreClick(object sender, EventArgs e)
    {
        new RegistrationForm().ShowDialog();
        // Rebuilding after the modal dialog closes shows any activation made in it.
        UpdateHtml();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #endregion
}
