/*
 * Provides the MainWindow handlers for the rich-text editor and for looking up game data. The
 * formatting controls write their values into rtbEditor.Selection, and rtbEditor_SelectionChanged
 * reads the same properties back into those controls. Hyperlink editing runs through the popup's
 * text boxes and the shared rtbHyperlink field. The Steam store search and the MySQL SteamDB table
 * fill the fix-profile text boxes, but only after the user confirms. TheGamesDB supplies box-art
 * URLs, and stored icon URLs can be rewritten in each profile's info.ini. The rest handles
 * language switching and validates input in the framerate, refresh-rate and scanline combo boxes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using FixManager.Helpers;
using FixManager.Model;
using IniParser;
using IniParser.Model;
using MySql.Data.MySqlClient;
using Google.Apis.Blogger.v3;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using SteamStoreQuery;
using System.Resources;
using TheGamesDBAPI;
using System.IO.Compression;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace FixManager
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Clearing the URL box sends applyChangesToHyperlink down its empty-URL path. An existing
        /// hyperlink in rtbHyperlink is replaced by a plain Run holding the popup's text, and no
        /// new hyperlink is created.
        /// </summary>
        private void button_RemoveHyperlink_Click(object sender, RoutedEventArgs e)
        {
            textBox_HyperlinkUrl.Text = "";
            applyChangesToHyperlink();
        }

        /// <summary>
        /// Applies changes to the current Hyperlink if there are changes,
        /// or create the hyperlink, if it has not been existed.
        /// </summary>
        public void applyChangesToHyperlink()
        {
            // rtbHyperlink is set elsewhere. It holds the hyperlink being edited, or null when a
            // new link is to be created from the current selection.
            string hyperlinkText = textBox_HyperlinkText.Text;
            string hyperlinkUrl = textBox_HyperlinkUrl.Text;

            // Add http if there is none
            if (!Regex.Match(hyperlinkUrl, @"^http", RegexOptions.IgnoreCase).Success && !string.IsNullOrEmpty(hyperlinkUrl))
            {
                hyperlinkUrl = "http://" + hyperlinkUrl;
            }

            Uri uriResult;
            // Only absolute http or https URIs pass, and an empty URL skips the check. On failure
            // the dialog is shown and the method returns before the document is touched, so the
            // popup stays open for correction.
            if (!(Uri.TryCreate(hyperlinkUrl, UriKind.Absolute, out uriResult)
                && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps)) && !string.IsNullOrEmpty(hyperlinkUrl))
            {
                CustomDialog cd = new CustomDialog(
                    (string)this.FindResource("ValidUrlError"), DialogButtons.OK,
                    404, 216);
                cd.ShowDialog();
                return;
            }

            // Without link text there is nothing to display, so the popup closes and the document
            // is left unchanged, even if a URL was typed.
            if (string.IsNullOrEmpty(hyperlinkText))
            {
                Popup_Hyperlink.IsOpen = false;
                return;
            }

            try
            {
                if (rtbHyperlink != null)
                {
                    Console.WriteLine("Remove old Hyperlink");

                    // The hyperlink may be nested inside a Span or other inline, so the code walks
                    // up the parents to the enclosing Paragraph, whose Inlines collection is then
                    // used for the insert and the remove.
                    TextElement te = rtbHyperlink.Parent as TextElement;
                    while (te != null && !(te is System.Windows.Documents.Paragraph))
                        te = te.Parent as TextElement;
                    if (te is System.Windows.Documents.Paragraph)
                    {
                        System.Console.WriteLine("P found");
                        System.Windows.Documents.Paragraph p = (System.Windows.Documents.Paragraph)te;

                        Console.WriteLine("Remove hyperlink");
                        // For an empty URL, a plain Run with the text goes in place of the link.
                        // It is inserted before the removal because InsertBefore needs
                        // rtbHyperlink still in the collection as its anchor.
                        if (String.IsNullOrEmpty(hyperlinkUrl))
                        {
                            Console.WriteLine("Re-insert text without hyperlink");
                            p.Inlines.InsertBefore(rtbHyperlink, new System.Windows.Documents.Run(hyperlinkText));
                        }

                        p.Inlines.Remove(rtbHyperlink);
                    }
                }

                // Reached both for a brand-new link and for an edited one. For an edited one, the
                // old link has already been taken out of the paragraph above.
                if(!String.IsNullOrEmpty(hyperlinkUrl))
                { 
                    Console.WriteLine("Create new / updated Hyperlink");

                    try
                    {
                        // The Hyperlink(TextPointer, TextPointer) constructor wraps the selected
                        // range in place in the document. It throws when that range cannot be
                        // wrapped as one inline, and the catch below turns this into the error
                        // dialog.
                        System.Windows.Documents.Hyperlink hp = new System.Windows.Documents.Hyperlink(rtbEditor.Selection.Start, rtbEditor.Selection.End);
                        hp.NavigateUri = new Uri(hyperlinkUrl);

                        // If an old hyperlink existed, add its text to the new one
                        if (rtbHyperlink != null)
                        {
                            // The old link's content was removed together with it, so the text
                            // from the popup is put into the new hyperlink instead.
                            hp.Inlines.Add(hyperlinkText);
                        }
                    }
                    catch (Exception e)
                    {
                        // The return leaves the popup open. Because of it, the close at the end of
                        // the try block is skipped.
                        VisionHelper.LogError(e);
                        // If user wants to create hyperlink in multiple rows or in a row, where there is already a hyperlink
                        CustomDialog cd = new CustomDialog(
                            (string)this.FindResource("MultiRowHyperlinkError"), DialogButtons.OK,
                            404, 216);
                        cd.ShowDialog();
                        return;
                    }

                }

                // The popup closes only on the success paths. The outer catch only logs and leaves
                // the popup as it is.
                Popup_Hyperlink.IsOpen = false;
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
                Console.WriteLine("RTE Exception");
            }
        }

        

        /// <summary>
        /// Builds a Span holding the same inline children as the given hyperlink, without any
        /// NavigateUri. The children are gathered into an array before AddRange is called.
        /// </summary>
        public Inline CreateAnotherElement(
         Hyperlink link)
        {
            Span span = new Span();             
            span.Inlines.AddRange(link.Inlines.ToArray<Inline>());            
            return span;
        }

        /// <summary>
        /// The update runs only after the user answers Yes, and it runs synchronously on the UI
        /// thread. The count returned by updateAllInstalledMigotoFiles decides which message is
        /// shown, and a positive count is formatted into the AllUpdatesInstalled text.
        /// </summary>
        private void button_GlobalUpdateMigoto_Click(object sender, RoutedEventArgs e)
        {
            CustomDialog cd = new CustomDialog(
                (string)this.FindResource("UpdateAllWrappersMessage"), DialogButtons.YesNo,
                404, 216);
            bool? isYes = cd.ShowDialog();

            if (isYes == true)
            {
                int updateAmount = visionHelper.updateAllInstalledMigotoFiles();
                if (updateAmount > 0)
                {
                    CustomDialog cd2 = new CustomDialog(
                    String.Format((string)this.FindResource("AllUpdatesInstalled"), updateAmount), DialogButtons.OK,
                    404, 216);
                    cd2.ShowDialog();
                }
                // If no fix had to be updated
                else
                {
                    CustomDialog cd2 = new CustomDialog(
                   (string)this.FindResource("MigotoAlreadyUpdated"), DialogButtons.OK,
                   404, 216);
                    cd2.ShowDialog();
                }
            }
        }

        /// <summary>
        /// The selected item is applied directly as the FontFamily value. SelectedItem can be null
        /// while the list is being reset, and that case is skipped. rtbEditor_SelectionChanged also
        /// sets SelectedItem, which fires this handler again.
        /// </summary>
        private void comboBox_FontFamily_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboBox_FontFamily.SelectedItem != null)
            {
                rtbEditor.Selection.ApplyPropertyValue(
                TextElement.FontFamilyProperty,
                comboBox_FontFamily.SelectedItem);
            }
        }

        /// <summary>
        /// Applies on every text change that parses. Typing "12" applies 1 and then 12, while text
        /// that does not parse, such as "1a", is ignored. rtbEditor_SelectionChanged writes into
        /// this box too, which re-applies the size read from the selection.
        /// </summary>
        private void comboBox_FontSize_TextChanged(object sender, TextChangedEventArgs e)
        {
            double d = 0;
            if (double.TryParse(comboBox_FontSize.Text, out d))
            {
                rtbEditor.Selection.ApplyPropertyValue(
                TextElement.FontSizeProperty,
                d);
            }
        }

        /// <summary>
        /// Line spacing is stored as the top margin of the selected blocks, so "6" becomes
        /// Thickness(0, 6, 0, 0). The left, right and bottom margins of those blocks are set to 0
        /// at the same time.
        /// </summary>
        private void comboBox_LineSpacing_TextChanged(object sender, TextChangedEventArgs e)
        {
            double d = 0;
            if (double.TryParse(comboBox_LineSpacing.Text, out d))
            {
                rtbEditor.Selection.ApplyPropertyValue(
                Block.MarginProperty,
                new Thickness(0, d, 0, 0));
            }

        }

        /// <summary>
        /// Mirrors the selection's formatting into the toolbar. When the selection mixes values,
        /// GetPropertyValue returns UnsetValue, so the toggle buttons show unchecked. The empty
        /// catch means a failed read never interrupts moving the caret.
        /// </summary>
        private void rtbEditor_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                object temp = rtbEditor.Selection.GetPropertyValue(Inline.FontWeightProperty);
                // The UnsetValue check must come first: with &&, Equals is then only called on a
                // real value.
                btnBold.IsChecked = (temp != DependencyProperty.UnsetValue) && (temp.Equals(FontWeights.Bold));

                temp = rtbEditor.Selection.GetPropertyValue(Inline.FontStyleProperty);
                btnItalic.IsChecked = (temp != DependencyProperty.UnsetValue) && (temp.Equals(FontStyles.Italic));

                temp = rtbEditor.Selection.GetPropertyValue(Inline.TextDecorationsProperty);
                btnUnderline.IsChecked = (temp != DependencyProperty.UnsetValue) && (temp.Equals(TextDecorations.Underline));

                temp = this.rtbEditor.Selection.GetPropertyValue(Inline.FontFamilyProperty);
                comboBox_FontFamily.SelectedItem = temp;

                temp = rtbEditor.Selection.GetPropertyValue(Inline.FontSizeProperty);
                int i;
                // FontSize is a double, and int.TryParse on its text succeeds only for whole
                // numbers. Example: 12 shows "12", while 10.5 or a mixed selection (UnsetValue)
                // leaves the box unchanged.
                if (int.TryParse(temp.ToString(), out i))
                    comboBox_FontSize.Text = i.ToString();

                temp = rtbEditor.Selection.GetPropertyValue(Inline.ForegroundProperty);
                if (temp != DependencyProperty.UnsetValue)
                {
                    // The colour button's background shows the current text brush. The cast
                    // assumes the value is a Brush, and any exception goes to the empty catch.
                    btn_FontColor.Background = (Brush)temp;
                }


                // Alignment is compared by the enum's name. Each matching branch checks one button
                // and unchecks the other two. Justify, or a mixed selection, matches none, so the
                // buttons keep their previous state.
                if (rtbEditor.Selection.GetPropertyValue(FlowDocument.TextAlignmentProperty).ToString() == "Left")
                {
                    btnAlignLeft.IsChecked = true;
                    btnAlignCenter.IsChecked = false;
                    btnAlignRight.IsChecked = false;
                }

                if (rtbEditor.Selection.GetPropertyValue(FlowDocument.TextAlignmentProperty).ToString() == "Center")
                {
                    btnAlignCenter.IsChecked = true;
                    btnAlignLeft.IsChecked = false;
                    btnAlignRight.IsChecked = false;
                }

                if (rtbEditor.Selection.GetPropertyValue(FlowDocument.TextAlignmentProperty).ToString() == "Right")
                {
                    btnAlignRight.IsChecked = true;
                    btnAlignLeft.IsChecked = false;
                    btnAlignCenter.IsChecked = false;
                }

                // This is needed to use SpaceBefore as Margin.Bottom gives the proper visual result
                // if SpaceAfter was used, users experience confusion on weird alignment
                temp = rtbEditor.Selection.GetPropertyValue(Block.MarginProperty);
                if (temp != DependencyProperty.UnsetValue) { 
                    // Reads back what comboBox_LineSpacing_TextChanged writes. Setting Text fires
                    // that handler, which re-applies the same top margin.
                    comboBox_LineSpacing.Text = ((Thickness)temp).Top.ToString();
                }
            }
            catch { }
        }

        /// <summary>
        /// The argument is used only for the null check. The inlines read are those of the
        /// rtbHyperlink field. The method returns the text of the first Run, either as the first
        /// inline or as the first inline of a leading Span. Example: Hyperlink &gt; Span &gt;
        /// Run("Fix") gives "Fix". Any other shape, or an empty hyperlink, gives null.
        /// </summary>
        public string getHyperlinkInlineText(System.Windows.Documents.Hyperlink hyperlink)
        {
            if (hyperlink != null)
            {
                if (rtbHyperlink.Inlines.Count > 0)
                {
                    // If there is more than one row in Hyperlink
                    TextElement span = rtbHyperlink.Inlines.FirstInline;

                    // If first row is a span
                    if (span is Span)
                    {
                        // If Hyperlink's first Span child is a Run - can be read
                        TextElement run = ((Span)span).Inlines.FirstInline;

                        if (run is Run)
                        {
                            return ((Run)run).Text;
                        }

                    }
                    //If its a Run, it's fine to save hyperlink text
                    else if (span is Run)
                    {
                        return ((Run)span).Text;
                    }
                }
                else
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns link at selection
        /// </summary>
        public Hyperlink GetHyperlinkAtSelection()
        {
            // Looks only at the top-level inlines of the selection start's paragraph. It picks the
            // first one whose content strictly surrounds the pointer. A caret exactly at a link's
            // start or end does not count, and a hyperlink nested inside a Span is not found.
            TextPointer selectedPointer = this.rtbEditor.Selection.Start;
            if (selectedPointer == null)
            {
                return null;
            }
            var result = selectedPointer.Paragraph.Inlines.FirstOrDefault(x => x.ContentStart.CompareTo(selectedPointer) == -1 && x.ContentEnd.CompareTo(selectedPointer) == 1);
            // Console trace of the found link's target.
            if (result is Hyperlink) { System.Console.WriteLine( ((Hyperlink)result).NavigateUri.ToString() ); }
            return result as Hyperlink;
        }

        /// <summary>
        /// Diagnostic helper. It finds the first InlineUIContainer, looking inside the paragraph's
        /// first hyperlink if there is one and otherwise among the paragraph's inlines. For an
        /// image, it sets a hand cursor and resizes the image. It then prints the chain of parent
        /// elements to the console.
        /// </summary>
        public void debugRteTree(TextPointer pointer)
        {
            TextElement te = pointer.Parent as TextElement;
            try { 
                Inline temp = pointer.Paragraph.Inlines.FirstOrDefault(I => I is Hyperlink);
                if (temp is Hyperlink)
                {
                    temp = ((Hyperlink)temp).Inlines.FirstOrDefault(I => I is InlineUIContainer);
                }
                else
                {
                    temp = pointer.Paragraph.Inlines.FirstOrDefault(I => I is InlineUIContainer);
                }

                if (temp is InlineUIContainer)
                {
                    InlineUIContainer inlineUiContainer = (InlineUIContainer)temp;

                        if (inlineUiContainer.Child is Image) {
                        inlineUiContainer.Cursor = Cursors.Hand;
                        System.Console.WriteLine("Image gefunden");
                            Image image = (Image)inlineUiContainer.Child;
                            BitmapImage bitmapImageSource = (BitmapImage)image.Source;

                            pointer.Paragraph.Cursor = Cursors.Hand;

                            // NaN width and height mean automatic sizing, and MaxWidth caps the
                            // image at its bitmap pixel width. Example: an 800-pixel image shrinks
                            // in a narrower editor but never grows past 800. A source that is not
                            // a BitmapImage makes the cast throw, and the catch logs it.
                            image.Width = Double.NaN;
                            image.Height = Double.NaN;
                            image.MaxWidth= bitmapImageSource.PixelWidth;

                            System.Console.WriteLine("Image source: " + image.Source);                                           

                       

                    }
                }
            }
            catch (Exception e) { VisionHelper.LogError(e); }
            System.Console.WriteLine(pointer.Paragraph.ToString());
            System.Console.WriteLine("Current element: " + te.ToString());
            // Walks up to the root, printing each parent. The loop ends when te becomes null.
            while (te != null)
            {
                te = te.Parent as TextElement;
                System.Console.WriteLine("Parent element: " + te);
            }
            if (te is ListItem)
            {
                System.Console.WriteLine( (((ListItem)te).Padding));
                System.Console.WriteLine((((ListItem)te).Margin));
            }
        }

        /// <summary>
        /// Steps through every insertion position from the selection start to its end. At each
        /// position it walks up the inline parents and returns the first Hyperlink found above the
        /// position's immediate parent. It returns null when the pointer is null or nothing is
        /// found.
        /// </summary>
        public System.Windows.Documents.Hyperlink GetHyperlink(System.Windows.Documents.TextSelection selection)
        {
            System.Windows.Documents.TextPointer pointer = selection.Start;

            if (pointer == null)
            {
                return null;
            }

            System.Windows.Documents.Inline currentInline = pointer.Parent as System.Windows.Documents.Inline;

            do
            {
                currentInline = pointer.Parent as System.Windows.Documents.Inline;

                while (currentInline != null && !(currentInline is System.Windows.Documents.Hyperlink))
                {
                    currentInline = currentInline.Parent as System.Windows.Documents.Inline;
                    if (currentInline is System.Windows.Documents.Hyperlink )
                    {
                        Console.WriteLine("hyperlink found");
                        return (System.Windows.Documents.Hyperlink)currentInline;
                    }
                }
                // GetNextInsertionPosition returns null at the end of the document, which stops
                // the loop. The CompareTo test keeps scanning up to and including selection.End.
                pointer = pointer.GetNextInsertionPosition(System.Windows.Documents.LogicalDirection.Forward);
            } while ((pointer != null) && (pointer.CompareTo(selection.End) != 1));
            
            return null;
        }

        private void button_UpdateSteamDb_Click(object sender, RoutedEventArgs e)
        {
            // Runs only for two fixed Windows user names and does nothing for anyone else. The
            // work goes to a separate thread so the UI is not blocked while it runs.
            if (System.Environment.UserName == "Jordan Example" || System.Environment.UserName == "Casey Sample") {
                Thread updateThread = new Thread(new ThreadStart(this.updateSteamDb));
                updateThread.Start();
            }

        }

        public void updateSteamDb()
        {
            // Runs on that worker thread. The helper is given the window's shared visionHelper.
            SteamHelper steamHelper = new SteamHelper(this.visionHelper);
            steamHelper.LoginSteam("updateSteamDb");
        }

        /// <summary>
        /// Removes common characters and words
        /// </summary>
        /// <param name="helixBlogTitle">The unfiltered title in string format</param>
        /// <returns>The filtered game title in string format</returns>
        public string cleanGameTitleForDbSearch(string helixBlogTitle)
        {
            // Removes bracketed parts, "Fix" and 3D Vision suffixes, edition labels, and version
            // or update tails. The alternatives have no word boundaries, so "Beta" is removed
            // wherever it appears. Example: "Some Game (2013) - 3D Vision Fix" loses "(2013)" and
            // "- 3D Vision Fix", and Trim leaves "Some Game".
            string regexPattern = @"\(((?!\)).)*\)|\[((?!\]).)*\]| Fix|(- )?3D[- ]Vision[- ]Fix.*|(- )?(Alternative|:?[ ]?3DMigoto)?[ ]?3D Vision.*|Beta|[\.]?W\.I\.P|\.$|GOTY Edition| GOTY$|Game of the Year Edition|Director's Cut|Collectors Edition|(Digital )?Deluxe Edition|Ultimate Edition|Multi( )?[1-9]+.*|ElAmigos (Version)?.*|Incl.( )?Update( )?[1-9]+.*|Version .*|v\.[0-9].*|Update .*|V 2.00$|(- )?3D-Vision.*";

            string filteredTitle = Regex.Replace(helixBlogTitle, regexPattern, "", RegexOptions.IgnoreCase).Trim();

            // Returns the filtered title string to the called function.
            return filteredTitle;

        }

        /// <summary>
        /// For every fix profile, maps two older icon-URL prefixes onto the matching new CDN
        /// folders, keeping only the file name, and writes the result to the Paths/iconUrl key of
        /// the profile's info.ini. Profiles with any other URL, or none, are left untouched.
        /// </summary>
        public void fixTheGamesDbIconUrl()
        {
            IniParser.FileIniDataParser parser = new FileIniDataParser();

            foreach (FixProfile fixProfile in VisionHelper.FixProfiles)
            {
                string iconUrl = "";
                if (!string.IsNullOrEmpty(fixProfile.IconUrl))
                {
                    if (fixProfile.IconUrl.StartsWith("http://thegamesdb.net/banners/boxart/original/"))
                    {
                        // The base ends with "/", so Path.Combine just appends the file name.
                        // Example: ".../boxart/original/123-1.jpg" becomes the new folder plus
                        // "123-1.jpg".
                        iconUrl = System.IO.Path.Combine("https://cdn.thegamesdb.net/images/original/boxart/front/", System.IO.Path.GetFileName(fixProfile.IconUrl));
                    }
                    else if (fixProfile.IconUrl.StartsWith("http://thegamesdb.net/banners/_gameviewcache/"))
                    {
                        iconUrl = System.IO.Path.Combine("https://cdn.thegamesdb.net/images/thumb/boxart/front/", System.IO.Path.GetFileName(fixProfile.IconUrl));
                    }

                    if (!String.IsNullOrEmpty(iconUrl))
                    {         
                        string iniPath = System.IO.Path.Combine(fixProfile.FixProfilePath, "info.ini");
                        // The whole file is parsed and written back, with only this key changed in
                        // the parsed data.
                        IniData data = parser.ReadFile(iniPath);
                        data["Paths"]["iconUrl"] = iconUrl;
                        Console.WriteLine(iconUrl);
                        parser.WriteFile(iniPath, data, null);
                    }

                }
            }
        }


        /// <summary>
        /// Chooses which CDN folder getGamesDbIconUrl uses: the thumb folder for SmallIcon, the
        /// original folder for LargeIcon.
        /// </summary>
        public enum GamesDBIcon
        {
            SmallIcon,
            LargeIcon,
        };

        /// <summary>
        /// Searches PC first and falls back to PS4. It takes the first result's ID, loads that
        /// game, and puts the file name of its front box art into the chosen folder. It returns
        /// null for an empty title, when neither platform has results, or when the box-art path is
        /// empty.
        /// </summary>
        public string getGamesDbIconUrl(string gameTitle, GamesDBIcon iconSize)
        {
            if (!String.IsNullOrEmpty(gameTitle))
            {
                // First test if game title is found as PC (if available)
                ICollection<GameSearchResult> results = GamesDB.GetGames(gameTitle, "PC");
                Console.WriteLine("GamesDB Result Count: " + results.Count);
                // If not, check on other platforms
                if (results.Count == 0)
                {
                    // May result in different games on other platforms with the same name (i.e. Metro Last Light). Just take the first result into big resolution.
                    results = GamesDB.GetGames(gameTitle , "PS4");
                }
                if (results.Count == 0)
                {
                    return null;
                }

                // Take first result id
                var firstResultId = results.First().ID;
                Game game = GamesDB.GetGame(firstResultId);
                string imagePathFromDb = game.Images.BoxartFront.Path;

                if (!String.IsNullOrEmpty(imagePathFromDb)) {

                    if (iconSize == GamesDBIcon.SmallIcon)
                    {
                        string iconUrl = System.IO.Path.Combine("https://cdn.thegamesdb.net/images/thumb/boxart/front/", System.IO.Path.GetFileName(imagePathFromDb));
                        return iconUrl;
                    }
                    else if (iconSize == GamesDBIcon.LargeIcon)
                    {
                        Console.WriteLine(imagePathFromDb);
                        string iconUrl = System.IO.Path.Combine("https://cdn.thegamesdb.net/images/original/boxart/front/", System.IO.Path.GetFileName(imagePathFromDb));
                        return iconUrl;
                    }

                }
            }

          
            return null;
            
        }

        /// <summary>
        /// The title box is cleaned with cleanGameTitleForDbSearch and searched in the Steam store.
        /// One listing is picked, its row is read from SteamDB by AppId, and a summary is shown;
        /// the fields are filled only on Yes. Any exception inside is logged and shown as
        /// NotFoundInDb.
        /// </summary>
        public void searchSteamDbForSettingFixProfileData()
        {
            try { 
                string query = textBox_GameTitle.Text;

                if (String.IsNullOrEmpty(query))
                {
                    CustomDialog cddd = new CustomDialog(
                        (string)this.FindResource("TypeTitleError"), DialogButtons.OK,
                        404, 216);
                    cddd.ShowDialog();
                    return;
                }

                query = cleanGameTitleForDbSearch(query);

                Console.WriteLine("searchQuery: " + query);


                List<Listing> result = Query.Search(query);
                Console.WriteLine("Results count: " + result.Count);

                int selectedListEntry = 0; // Selects 0 by default - takes the first entry if exact match was not found

                if (result.Count > 0)
                {
                    int iter = 0;
                    foreach (var re in result)
                    {
                        // A listing counts as an exact match when its name, after the replacement,
                        // equals the cleaned query ignoring case. Example: query "Some Game" picks
                        // the listing named "Some Game" even if other listings come before it.
                        // iter only increases past non-matching entries.
                        if (String.Equals(Regex.Replace(re.Name, "â„¢", "", RegexOptions.IgnoreCase), query, StringComparison.OrdinalIgnoreCase))
                        {
                            selectedListEntry = iter;
                            break;
                        }
                        iter++;
                        Console.WriteLine("result: " + re.Name);

                    }

                    string relativeExePath = "";
                    string gameLauncherExe = "";
                    string iconUrl = "";
                    string steamInstallDir = "";
                    string gameTitle = "";

                    // The database step is optional. If the connection does not open, the five
                    // values stay empty and the dialog still shows the store data.
                    DBConnect connection = new DBConnect();
                    if (connection.OpenConnection() == true)
                    {
                        Console.WriteLine("DB: Connection successful");

                        //try to fetch data
                        try
                        {
                            string idFetchQuery = "SELECT * FROM SteamDB WHERE id = @id";

                            MySqlCommand cmd = new MySqlCommand(idFetchQuery, connection.connection);

                            cmd.Parameters.AddWithValue("@id", result[selectedListEntry].AppId);

                            //Execute query
                            MySqlDataReader dataReader = cmd.ExecuteReader();

                            Console.WriteLine(dataReader);

                            while (dataReader.Read())
                            {
                                // Appending "" turns a null or DBNull column into an empty string,
                                // so the IsNullOrEmpty checks below work the same way for missing
                                // columns.
                                gameTitle = dataReader["gameTitle"] + "";

                                if (!string.IsNullOrEmpty(gameTitle))
                                {
                                    gameTitle = Regex.Replace(gameTitle, "[™®]", "", RegexOptions.IgnoreCase);
                                }

                                relativeExePath = dataReader["relativeExePath"] + "";
                                gameLauncherExe = dataReader["gameLauncherExe"] + "";
                                iconUrl = dataReader["iconUrl"] + "";
                                steamInstallDir = dataReader["steamInstallDir"] + "";

                                // Only the first returned row is used.
                                break;
                            }
                            dataReader.Close();
                            //close connection
                            connection.CloseConnection();
                        }
                        catch (Exception e)
                        {
                            VisionHelper.LogError(e);
                            Console.WriteLine("DB error: data could not be sent to server.");
                            connection.CloseConnection();
                        }
                    }
                    
                    // Whenever the AppId text is non-empty, the Steam library image URL built from
                    // it replaces any iconUrl read from the database.
                    if (!string.IsNullOrEmpty(result[selectedListEntry].AppId.ToString())) {
                        iconUrl = "https://cdn.cloudflare.steamstatic.com/steam/apps/" + result[selectedListEntry].AppId.ToString() + "/library_600x900_2x.jpg";
                    }

                    // When the database gave no title, the title falls back to the store listing's
                    // name, with the listed characters removed.
                    if (string.IsNullOrEmpty(gameTitle))
                    {
                        gameTitle = result[selectedListEntry].Name.Replace("â€™", "’");
                         
                        Regex regex = new Regex("[™®Â€„¢]", RegexOptions.IgnoreCase);
                        gameTitle = regex.Replace(gameTitle, "");
                    }

                    string x = ( (string)this.FindResource("InstallDir"));
                    string additionalSpace = "\t";
                    // Pads the install-directory line: a localized label of 15 characters or fewer
                    // gets two tabs, a longer one gets one, so the values line up with the other
                    // dialog rows.
                    if (x.Length <= 15)
                    {
                        additionalSpace = additionalSpace + "\t";
                    }

                    CustomDialog cd = new CustomDialog(
                            (string)this.FindResource("FoundSteamDbData") + "\n\n"
                            + (string)this.FindResource("GameTitle") + "\t\t" + gameTitle + "\n"
                            + (string)this.FindResource("InstallDir") + additionalSpace + steamInstallDir
                            + "\nSteam App ID: \t\t" + result[selectedListEntry].AppId.ToString() + "\n"
                            + (string)this.FindResource("GameExe") + "\t\t" + gameLauncherExe + "\n"
                            + (string)this.FindResource("RelativeGameExePath") + "\t" + relativeExePath + "\n\n"
                            + (string)this.FindResource("ApplyData"),
                             DialogButtons.YesNo, 404, 216);
                    // Set after construction to enlarge the dialog for the multi-line summary.
                    cd.Width = 600;
                    cd.Height = 300;

                    bool? dialogResult = cd.ShowDialog();

                    // On Yes the Steam App ID is written unconditionally. The other boxes are
                    // overwritten only with non-empty values. The icon URL is filled only when its
                    // box is empty, so an icon the user has already entered is kept.
                    if (dialogResult == true)
                    {
                        textBox_SteamAppId.Text = result[selectedListEntry].AppId.ToString();
                        if (!string.IsNullOrEmpty(gameTitle))
                        {
                            textBox_GameTitle.Text = gameTitle;
                        }

                        if (!string.IsNullOrEmpty(relativeExePath))
                        {
                            textBox_RelativeInstallPath.Text = relativeExePath;
                        }

                        if (!string.IsNullOrEmpty(gameLauncherExe))
                        {
                            textBox_GameLauncherExe.Text = gameLauncherExe;
                        }

                        if (!string.IsNullOrEmpty(iconUrl) && string.IsNullOrEmpty(textBox_iconUrl.Text))
                        {
                            textBox_iconUrl.Text = iconUrl;
                        }

                        if (!string.IsNullOrEmpty(steamInstallDir))
                        {
                            textBox_InstallDirName.Text = steamInstallDir;
                        }


                    }

                }
                else
                {
                    CustomDialog cd = new CustomDialog(
                        (string)this.FindResource("NotFoundInDb"), DialogButtons.OK,
                        404, 216);
                    cd.ShowDialog();
                }
            }
            catch(Exception e)
            {
                VisionHelper.LogError(e);
                CustomDialog cd = new CustomDialog(
                    (string)this.FindResource("NotFoundInDb"), DialogButtons.OK,
                    404, 216);
                cd.ShowDialog();
            }
        }

        private void button_SearchSteamDb_Click(object sender, RoutedEventArgs e)
        {
            searchSteamDbForSettingFixProfileData();
        }

        /// <summary>
        /// Loads the string dictionary for the language at index and makes it the only merged
        /// application dictionary. Clear() also drops any other merged dictionaries.
        /// </summary>
        public void ChangeLanguage(int index) {
            // Set english language by default, if -1 or no index found has been passed
            int selectedIndex = index;
            // An out-of-range index, such as -1 when nothing is selected, falls back to the item
            // at index 1.
            if (index < 0 || index >= comboBox_Languages.Items.Count)
            {
                selectedIndex = 1;       
            }

            // Use item found at index
            string iso = ((ComboBoxItem)comboBox_Languages.Items.GetItemAt(selectedIndex)).Content.ToString();

            // Get language string
            ResourceDictionary dict = new ResourceDictionary();

            // The item's text is used as the file suffix. Example: an item "de" loads
            // StringResources_de.xaml from the Resources folder.
            dict.Source = new Uri("..\\Resources\\StringResources_" + iso + ".xaml", UriKind.Relative);

            // Set new language resource
            System.Windows.Application.Current.Resources.MergedDictionaries.Clear();
            System.Windows.Application.Current.Resources.MergedDictionaries.Add(dict);

            // The tray menu is not refreshed by the new resources, so its texts are set again by
            // hand after every language change.
            TranslateTrayIconTexts();
        }

        /// <summary>
        /// Does nothing before trayIcon exists. Items are looked up by their keys. The 3D and
        /// DriverMod labels follow ProgramSettings.Stereo3dState, so each label names the action
        /// the item would take. TryFindResource yields null for a missing key.
        /// </summary>
        public void TranslateTrayIconTexts()
        {
            if (trayIcon != null) {
                this.trayIcon.ContextMenuStrip.Items["Show"].Text = (string)this.TryFindResource("Show");

                if (ProgramSettings.Stereo3dState.StereoEnabled)
                {
                    this.trayIcon.ContextMenuStrip.Items["3D"].Text = (string)this.TryFindResource("Disable3D");
                }
                else
                {
                    this.trayIcon.ContextMenuStrip.Items["3D"].Text = (string)this.TryFindResource("Enable3D");
                }

                if (ProgramSettings.Stereo3dState.GlobalDriverHackEnabled)
                {
                    this.trayIcon.ContextMenuStrip.Items["DriverMod"].Text = (string)this.TryFindResource("DisableDriverMod");
                }
                else
                {
                    this.trayIcon.ContextMenuStrip.Items["DriverMod"].Text = (string)this.TryFindResource("EnableDriverMod");
                }



                this.trayIcon.ContextMenuStrip.Items["Close"].Text = (string)this.TryFindResource("Close");
            }
        }


        private void comboBox_Languages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every selection change reloads the dictionary, including one triggered by code.
            ChangeLanguage(comboBox_Languages.SelectedIndex);
        }

        private void button_Donate_Click(object sender, RoutedEventArgs e)
        {
            // A Donate dialog; its size is set before ShowDialog so the layout fits.
            CustomDialog cd = new CustomDialog(
                            (string)this.FindResource("DonateMessage"),
                            DialogButtons.Donate, 404, 216);
            cd.Width = 500;
            cd.Height = 310;
             cd.ShowDialog();

        }

        private void button_DonateShaderHackers_Click(object sender, RoutedEventArgs e)
        {
            // The message text is just "-", and the content of this dialog comes from the
            // DonateShaderHackers button mode.
            CustomDialog cd = new CustomDialog(
                            "-",
                            DialogButtons.DonateShaderHackers, 404, 216);
            cd.Width = 800;
            cd.Height = 590;
            cd.ShowDialog();
        }

        private void checkBox_StereoWindowedModeEnabled_Click(object sender, RoutedEventArgs e)
        {
            // The handler only prints the stereo keys. The checkbox's checked state is not read
            // here.
            StereoHelper.PrintStereo3DKeys();
        }

        /// <summary>
        /// Validates on every key release. A negative number shows a warning but keeps the text,
        /// and an empty box is accepted silently. Non-numeric text shows an error and returns
        /// early, so Return does not move the focus.
        /// </summary>
        private void combobox_refreshRate_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            int number;

            if (int.TryParse(((ComboBox)sender).Text, out number))
            {
                if (number < 0)
                {
                    CustomDialog cd = new CustomDialog(
                        (string)this.FindResource("WarningPositiveNumber"), DialogButtons.OK,
                        404, 216);
                    cd.ShowDialog();
                }
            }
            else if(!String.IsNullOrEmpty(((ComboBox)sender).Text))
            { 
                CustomDialog cd = new CustomDialog(
                    (string)this.FindResource("ErrorInputNotANumber"), DialogButtons.OK,
                    404, 216);
                cd.ShowDialog();
                return;
            }

            if (e.Key == System.Windows.Input.Key.Return)
            {
                // On Return, focus is cleared from the window's focus scope and from the keyboard,
                // which ends editing in the combo box.
                System.Windows.Input.FocusManager.SetFocusedElement(System.Windows.Input.FocusManager.GetFocusScope(this.myWindow), null);
                System.Windows.Input.Keyboard.ClearFocus();
            }
        }

        /// <summary>
        /// The named special framerate strings pass without checks. A negative number is replaced
        /// by its absolute value, so "-60" becomes "60". Anything that is not an integer, including
        /// an empty box, is reset to framerateUnlimited after an error dialog.
        /// </summary>
        private void framerateCombobox_lostFocus(object sender, RoutedEventArgs e)
        {
            string value = ((ComboBox)sender).Text;

            // No error message if there is a special value
            if ( value == framerateUnlimited || value == framerateStereoRefreshRate || value == framerateHalfStereoRefreshRate 
                || value == framerateQuarterStereoRefreshRate || value == vrFramerateHalf || value == vrFramerateFull)
            {
                return;
            }

            int number;
            if (int.TryParse(value, out number))
            {
                if (number < 0)
                {
                    CustomDialog cd = new CustomDialog(
                        (string)this.FindResource("WarningPositiveNumber"), DialogButtons.OK,
                        404, 216);
                    cd.ShowDialog();

                    ((ComboBox)sender).Text = Math.Abs(number).ToString();
                }
            }
            else
            {
                CustomDialog cd = new CustomDialog(
                        (string)this.FindResource("ErrorInputNotANumber"), DialogButtons.OK,
                        404, 216);
                cd.ShowDialog();

                ((ComboBox)sender).Text = framerateUnlimited;
            }
        }

        private void scanlineCombobox_lostFocus(object sender, RoutedEventArgs e)
        {
            string value = ((ComboBox)sender).Text;

            // The off and auto strings are accepted as is. Any integer, negative ones included,
            // passes without a message.
            if (value == scanlineIndexOff || value == scanlineIndexAuto)
            {
                return;
            }

            int number;
            if (!int.TryParse(value, out number))
            {
                // Text that does not parse, including an empty box, is reset to scanlineIndexOff
                // after the error dialog.
                CustomDialog cd = new CustomDialog(
                        (string)this.FindResource("ErrorInputNotANumber"), DialogButtons.OK,
                        404, 216);
                cd.ShowDialog();

                ((ComboBox)sender).Text = scanlineIndexOff;
            }
        }

        /// <summary>
        /// Lets Return leave the combo box without any validation; the current text is printed to
        /// the console.
        /// </summary>
        private void combobox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Console.WriteLine(((ComboBox)sender).Text);

            if (e.Key == System.Windows.Input.Key.Return)
            {
                System.Windows.Input.FocusManager.SetFocusedElement(System.Windows.Input.FocusManager.GetFocusScope(this.myWindow), null);
                System.Windows.Input.Keyboard.ClearFocus();
            }
        }
    }
}
