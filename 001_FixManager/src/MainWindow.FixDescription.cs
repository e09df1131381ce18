/*
 * Loads a fix profile's description into the window's rich text boxes and turns hyperlinks that
 * point at images into embedded pictures, which are cached in the profile's stereo_images folder.
 * It can also refresh the stored description from the profile's Blogger post when that post is
 * newer than the timestamp kept in info.ini. loadFixDescriptionInGui tries description.xaml, then
 * description.rtf, then description.txt, and passes XAML or RTF content in the display box to
 * ReplaceHyperlinksWithImages. UpdateLocalHelixPost fetches the post and updates info.ini. For
 * permitted profiles it also reloads rtbFixDescription, saves it as description.xaml and
 * description.txt, clears stereo_images and rebuilds the images.
 */
using FixManager.Helpers;
using FixManager.Model;
using FixManager.Properties;
using Google.Apis.Blogger.v3.Data;
using IniParser;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TextBox = System.Windows.Controls.TextBox;
using Hyperlink = System.Windows.Documents.Hyperlink;
using Image = System.Windows.Controls.Image;
using Paragraph = System.Windows.Documents.Paragraph;

namespace FixManager
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Works in two passes: it first collects every paragraph that holds at least one
        /// Hyperlink, then rewrites those paragraphs. The counter i and the ue4ImageFound flag span
        /// the whole document, not one paragraph. The caller must await this method before it can
        /// rely on the images being in place.
        /// </summary>
        private async Task ReplaceHyperlinksWithImages(RichTextBox richtTextBox, FixProfile fixProfile)
        {
            
            List<Paragraph> hyperlinkParagraphs = new List<Paragraph>();
            foreach (Block block in richtTextBox.Document.Blocks)
            {
                try
                {
                    if (block is Paragraph)
                    {
                        Paragraph paragraph = (Paragraph)block;
                        if (paragraph.Inlines.FirstOrDefault(I => I is Hyperlink) != null)
                        {
                            hyperlinkParagraphs.Add(paragraph);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error parsing Paragraphs");
                    VisionHelper.LogError(ex);
                }
            }
            
            // i numbers the image links across the whole document so cached file names stay
            // distinct. For example, the third image link to ".../shot.png" is stored as
            // "shot_3.jps".
            int i = 0;
            // The first link to either of the two URLs below is handled like any other image link.
            // Every later link to them is left as a hyperlink with its foreground cleared.
            bool ue4ImageFound = false;
            foreach (Paragraph paragraph in hyperlinkParagraphs)
            {
                try
                {
                    IEnumerable<Inline> hyperlinks = paragraph.Inlines.Where(I => I is Hyperlink);
                    // The matches are copied into a list because Where is evaluated lazily, and
                    // the Inlines.Remove further down would otherwise change the collection while
                    // it is being enumerated.
                    List<Hyperlink> hyperlinksList = new List<Hyperlink>();
                    foreach (Hyperlink hyperlink in hyperlinks)
                    {
                        hyperlinksList.Add(hyperlink);
                    }

                    foreach (Hyperlink hyperlink in hyperlinksList)
                    {
                        string hyperlinkUrl = Convert.ToString(hyperlink.NavigateUri);

                        if (ue4ImageFound)
                        {
                            if (hyperlinkUrl.Equals("http://api.photos.3dvisionlive.com/imagestore/5ad1d9f3e7e564c264000269/nvidia./", StringComparison.OrdinalIgnoreCase) ||
                                hyperlinkUrl.Equals("http://u.cubeupload.com/Torlara/UE4.jpg", StringComparison.OrdinalIgnoreCase))
                            {
                                hyperlink.Foreground = null;
                                continue;
                            }
                        }
                        else
                        {
                            if (hyperlinkUrl.Equals("http://api.photos.3dvisionlive.com/imagestore/5ad1d9f3e7e564c264000269/nvidia./", StringComparison.OrdinalIgnoreCase) ||
                                hyperlinkUrl.Equals("http://u.cubeupload.com/Torlara/UE4.jpg", StringComparison.OrdinalIgnoreCase))
                            {
                                ue4ImageFound = true;
                            }
                        }
                        
                        string fileName = Path.GetFileNameWithoutExtension(hyperlinkUrl);
                        
                        // The extension pattern is unanchored, so ".JPG", ".jpeg" and ".png" all
                        // match. A link with no image extension still counts if its file name
                        // contains the "cached.crossed" pattern or the stereo-image check accepts
                        // it.
                        if (Regex.Match(Path.GetExtension(hyperlinkUrl), "jpg|jpeg|jps|png|pns|bmp", RegexOptions.IgnoreCase).Success ||
                            Regex.Match(fileName, "cached.crossed", RegexOptions.IgnoreCase).Success ||
                            isHyperlinkToStereoImage(hyperlink))
                        {
                            Console.WriteLine("Hyperlink zu einem Bild entdeckt: " + hyperlinkUrl);
                            string localImagePath = Path.Combine(fixProfile.FixProfilePath, "stereo_images");
                            if (!Directory.Exists(localImagePath))
                            {
                                Directory.CreateDirectory(localImagePath);
                            }

                            // i grows only for links accepted as images, so plain links leave gaps
                            // in no file name.
                            i++;
                            // Every cached file gets the ".jps" extension whatever the source
                            // format was.
                            string imageFilePath = Path.Combine(localImagePath, fileName + "_" + i + ".jps");
                            imageFilePath = ShortenFileName(imageFilePath);

                            // A zero-length file is deleted here so that the download below
                            // fetches it again instead of reusing an empty file.
                            if (File.Exists(imageFilePath))
                            {
                                FileInfo fileInfo = new FileInfo(imageFilePath);
                                if (fileInfo.Length == 0)
                                {
                                    try
                                    {
                                        Console.WriteLine("Empty file recognized");
                                        fileInfo.Delete();
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine("Error deleting empty file");
                                        VisionHelper.LogError(ex);
                                    }

                                }
                            }
                            // The download runs only when no usable file exists and the
                            // DownloadScreenshots setting is on; otherwise the existing cached
                            // file is reused.
                            if (!File.Exists(imageFilePath))
                            {
                                if (Settings.Default.DownloadScreenshots)
                                {
                                    Uri httpsImageUri = ReplaceWithHttps(hyperlink.NavigateUri);
                                    Console.WriteLine("Downloading Stereo image: " + hyperlink.NavigateUri);
                                    using (WebClient webClient = new WebClient())
                                    {
                                        // This await runs inside the loop, so images download one
                                        // at a time in document order.
                                        await webClient.DownloadFileTaskAsync(httpsImageUri, imageFilePath);
                                    }
                                }
                            }

                            BitmapImage bitmapImage = await IconHelper.LoadBitmapImageAsync(imageFilePath, BitmapCreateOptions.None);
                            Image image = new Image();
                            image.Source = bitmapImage;
                            image.Tag = imageFilePath;
                            // NaN lets the image size itself; MaxWidth below is what actually
                            // bounds its width.
                            image.Width = double.NaN;
                            image.Height = double.NaN;
                            paragraph.Margin = new Thickness(0, 10, 0, 0);

                            RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.HighQuality);

                            int maxWidth = 1000;


                            // Files whose name contains "ogimg" are capped at 500. All others are
                            // capped at their own pixel width, up to 1000: a 1920-pixel image gets
                            // 1000, and an 800-pixel image gets 800.
                            if (!string.IsNullOrEmpty(imageFilePath) &&
                                (imageFilePath.ToLower().EndsWith("ogimg_1.jps") ||
                                Path.GetFileNameWithoutExtension(imageFilePath).IndexOf("ogimg", StringComparison.Ordinal) >= 0))
                            {
                                image.MaxWidth = 500;

                            }
                            else
                            {
                                if (bitmapImage.PixelWidth > maxWidth)
                                {
                                    image.MaxWidth = maxWidth;
                                }
                                else
                                {
                                    image.MaxWidth = bitmapImage.PixelWidth;
                                }
                            }

                            // The ratio picks how the image is placed. At 3840x1080 it is about
                            // 3.56, so the hyperlink is removed and the image is appended at the
                            // end of the paragraph with the click handler attached. At 1920x1080
                            // it is about 1.78, so the image goes inside the hyperlink, which
                            // keeps its link behaviour and gets a dark foreground.
                            float aspectRatio = (float) bitmapImage.PixelWidth / (float) bitmapImage.PixelHeight;
                            Console.WriteLine("aspectRatio: " + aspectRatio);
                            if (aspectRatio > 2.6)
                            { 
                                image.MouseLeftButtonDown += StereoImageMouseLeftDown;
                                // Remove followed by Add moves the image to the end of the
                                // paragraph rather than into the hyperlink's old position.
                                paragraph.Inlines.Remove(hyperlink);
                                paragraph.Inlines.Add(new InlineUIContainer(image));
                            }
                            else
                            {
                                hyperlink.Inlines.Clear();
                                hyperlink.Inlines.Add(new InlineUIContainer(image));
                                hyperlink.Foreground = new SolidColorBrush(Color.FromArgb(255, 21, 25, 28));
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    // A failure abandons the remaining links of this paragraph only; the outer
                    // loop goes on with the next paragraph, and i keeps its value.
                    VisionHelper.LogError(ex);
                    Console.WriteLine("Error replacing Hyperlink with image: " + i);
                }
            }
        }

        /// <summary>
        /// For each paragraph it takes the first InlineUIContainer inside the paragraph's first
        /// Hyperlink. If the paragraph has no hyperlink, it takes the paragraph's own first
        /// InlineUIContainer instead. A paragraph whose first hyperlink holds no image is not
        /// searched further.
        /// </summary>
        private void AutoScaleImagesInRichTextBox(RichTextBox richtTextBox, int maxWidth = 0)
        {
            Console.WriteLine("AutoScaleImagesInRichTextBox");
            int index = 0;

            foreach (Block block in richtTextBox.Document.Blocks)
            {

                try
                {

                    // Blocks that are not paragraphs are skipped before index is increased, so
                    // index counts paragraphs only.
                    if (!(block is Paragraph)) continue;
                    Paragraph paragraph = (Paragraph) block;

                    Inline inline = paragraph.Inlines.FirstOrDefault(I => I is Hyperlink);
                    if (inline != null)
                    {
                        inline = ((Hyperlink) inline).Inlines.FirstOrDefault(I => I is InlineUIContainer);
                    }
                    else
                    {
                        inline = paragraph.Inlines.FirstOrDefault(I => I is InlineUIContainer);
                    }

                    if (inline != null)
                    {
                        InlineUIContainer container = (InlineUIContainer) inline;
                        if (container.Child is Image)
                        {
                            container.Cursor = Cursors.Hand;
                            Console.WriteLine("Image gefunden");
                            Image image = (Image) container.Child;

                            // If the Source is not a BitmapImage, this cast throws. The catch logs
                            // the error and skips index++ for that paragraph.
                            BitmapImage bitmapImage = (BitmapImage) image.Source;

                            Console.WriteLine("Image Source: " + image.Source);
                            image.Width = double.NaN;
                            image.Height = double.NaN;

                            // A maxWidth of 0, the default, caps each image at its native pixel
                            // width. Any other value gives every image the same fixed cap.
                            if (maxWidth == 0)
                            {
                                Console.WriteLine("Setze Image auf: " + bitmapImage.PixelWidth + " Pixel");
                                image.MaxWidth = bitmapImage.PixelWidth;
                            }
                            else
                            {
                                image.MaxWidth = maxWidth;
                            }

                            image.Stretch = Stretch.Uniform;

                            // The click handler is attached only in native-width mode and only for
                            // images in the first 20 paragraphs.
                            if (index < 20 && maxWidth == 0)
                            {
                                image.MouseLeftButtonDown += StereoImageMouseLeftDown;
                            }
                        }
                    }

                    index++;
                }
                catch (Exception exception)
                {
                    VisionHelper.LogError(exception);
                }
            }
        }

        /// <summary>
        /// Returns true when the post was newer than the stored timestamp, or the update was
        /// forced, and the processing finished. Returns false when the profile has no API path, the
        /// post is not newer, or an exception occurs. It also returns true when
        /// AllowHelixPostUpdate is not 1; in that case only info.ini and the profile fields change.
        /// </summary>
        public async Task<bool> UpdateLocalHelixPost(FixProfile fixProfile, bool forceUpdate)
        {
            Console.WriteLine("UpdateSingleHelixPost");
            try
            {
                string apiPath = XamlHelper.getGoogleBloggerApiPath(fixProfile.WebLink);
				
				if (!string.IsNullOrEmpty(apiPath)) {
					Console.WriteLine("Check for blog update: " + fixProfile.GameTitle);
					Console.WriteLine("Helix-Url: " + apiPath);
					Post helixPost = await XamlHelper.getPostFromHelixBlog(apiPath);
					// Updated.Value throws when the post has no update time; the outer catch turns
					// that into false.
					DateTimeOffset blogUpdatedOffset = new DateTimeOffset(helixPost.Updated.Value);
					long updatedUnixSeconds = blogUpdatedOffset.ToUnixTimeSeconds();
					long helixPostUpdatedLocal = 0;
					
					// forceUpdate skips the comparison. A stored value that does not parse as a
					// number, such as an empty string, also counts as outdated. With local 1000
					// and online 1000, the method returns false.
					if (!forceUpdate && long.TryParse(fixProfile.HelixPostUpdated, out helixPostUpdatedLocal)) {
						Console.WriteLine("Local timestamp: " + helixPostUpdatedLocal);
						Console.WriteLine("Online timestamp: " + updatedUnixSeconds);
						if (helixPostUpdatedLocal >= updatedUnixSeconds)	{
							return false;
						}
					}
					
					Console.WriteLine("Helix Post outdated - Updating now!");
					string newDownloadLink = "";
					string postTitle = "";
					// ConvertToXamlCode returns the XAML lines and fills newDownloadLink through
					// ref; an empty link leaves the stored download link unchanged.
					List<string> xamlCode = XamlHelper.ConvertToXamlCode(helixPost, ref newDownloadLink, ref postTitle);

					FileIniDataParser parser = new FileIniDataParser ();
					string infoIniPath = Path.Combine(fixProfile.FixProfilePath, "info.ini");
					// Without info.ini the new timestamp is stored neither in the file nor on
					// fixProfile, so the next unforced call compares against the old value again.
					if (File.Exists(infoIniPath)) {
						IniParser.Model.IniData data = parser.ReadFile(infoIniPath);
						data["General"]["helixPostUpdated"] = updatedUnixSeconds.ToString();
						fixProfile.HelixPostUpdated = updatedUnixSeconds.ToString();
						if (!string.IsNullOrEmpty(newDownloadLink)) {
							Console.WriteLine("Old DownloadLink: " + data["download_links"]["url_01"]);
							Console.WriteLine("New DownloadLink: " + newDownloadLink);
							// url_01 in info.ini and DownloadUrls[0] are replaced together so the
							// file and the profile agree; an empty list gets the link appended
							// instead.
							data["download_links"]["url_01"] = newDownloadLink;
							if (fixProfile.DownloadUrls.Count > 0) {
								fixProfile.DownloadUrls[0] = newDownloadLink;	
							} else {
								fixProfile.DownloadUrls.Add(newDownloadLink);	
							}
						}
						// The file is written before the description is parsed. If the parsing
						// below fails, the new timestamp stays recorded, and later unforced calls
						// treat the post as current.
						parser.WriteFile(infoIniPath, data);
					}

					if (fixProfile.AllowHelixPostUpdate == 1) {

						using (var stringStream = XamlHelper.GenerateStreamFromString(xamlCode))
						{
							try
							{
								TextRange textRange = new TextRange(rtbFixDescription.Document.ContentStart, rtbFixDescription.Document.ContentEnd);
								// Load replaces the whole content of rtbFixDescription with the
								// converted post.
								textRange.Load(stringStream, DataFormats.Xaml);
								CorrectParagraphMargin(rtbFixDescription);
								string descriptionFilePath = Path.Combine(fixProfile.FixProfilePath, "description.xaml");
								string descriptionTextPath = Path.Combine(fixProfile.FixProfilePath, "description.txt");
								if (fixProfile.AllowHelixPostUpdate == 1) {
									// Saving requires more than two characters of text, or an
									// existing description file to overwrite, so a result that is
									// only a line break does not create new files.
									if (textRange.Text.Length > 2 || File.Exists(descriptionFilePath) || File.Exists(descriptionTextPath)) {
										using (System.IO.FileStream fileStream = new System.IO.FileStream(descriptionFilePath, System.IO.FileMode.Create))
										{
											// The saved files hold the hyperlinks, not images,
											// because images are inserted only after this point.
											textRange.Save(fileStream, DataFormats.Xaml);
										}
										using (System.IO.FileStream fileStream = new System.IO.FileStream(descriptionTextPath, System.IO.FileMode.Create))
										{
											textRange.Save(fileStream, DataFormats.Text);
										}
									}
								}

								try {
									string localImagePath = Path.Combine(fixProfile.FixProfilePath, "stereo_images");
									Console.WriteLine("Deleting old images: " + localImagePath);
									if (Directory.Exists(localImagePath)) {
										// The old images are deleted before
										// ReplaceHyperlinksWithImages runs, because that method
										// reuses any cached file with a matching name instead of
										// downloading it again.
										Directory.Delete(localImagePath, true);
									}
								} catch (Exception ex) {
									Console.WriteLine("Error deleting stereo_images folder");	
									VisionHelper.LogError(ex);
								}
								
								await ReplaceHyperlinksWithImages(rtbFixDescription, fixProfile);

							}
							catch (Exception ex)
							{
								Console.WriteLine("Updated blog is not invalid and cannot be parsed");
								VisionHelper.LogError(ex);
								return false;
							}

						}

					}
					
					Console.WriteLine();
					return true;
					
				}
				
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
                Console.WriteLine("Error getting helix post");
                return false;
            }
			
			return false;
        }

        /// <summary>
        /// async void means callers cannot await this method or observe its failures. Profiles are
        /// processed one at a time, each with a forced update, and profiles whose game is installed
        /// are skipped.
        /// </summary>
        public async void UpdateAllHelixPosts()
        {

            foreach (FixProfile fixProfile in VisionHelper.FixProfiles)
            {

                if (!string.IsNullOrEmpty(XamlHelper.getGoogleBloggerApiPath(fixProfile.WebLink)) && !fixProfile.GameInstalled)
                {
                    await UpdateLocalHelixPost(fixProfile, true);
                }

            }

        }
        
        /// <summary>
        /// Returns false for a file that does not exist, so false does not mean the file has
        /// content.
        /// </summary>
        private bool IsFileEmpty(string filePath)
        {
             if (!File.Exists(filePath))
              return false;

            FileInfo fi = new FileInfo(filePath);
  
            return fi.Length == 0;
        }

        /// <summary>
        /// The tab "edit" selects rtbEditor; any other value selects rtbFixDescription. Images are
        /// substituted only in the display box. Plain text is never scanned for image links, and
        /// CorrectParagraphMargin runs only on the RTF path. Any failure is logged, and the box
        /// keeps whatever it held at that point.
        /// </summary>
        private async Task loadFixDescriptionInGui(FixProfile fixProfile, string tab) 
        {
            try
            {
                string descriptionFilePath = Path.Combine(fixProfile.FixProfilePath, "description.xaml");
                string rtfFilePath = Path.Combine(fixProfile.FixProfilePath, "description.rtf");
                string textFilePath = Path.Combine(fixProfile.FixProfilePath, "description.txt");

                RichTextBox richTextBox = (tab == "edit") ? rtbEditor : rtbFixDescription;

                if (File.Exists(descriptionFilePath))
                {
                    
                    using (FileStream fileStream = new FileStream(descriptionFilePath, FileMode.Open))
                    {
                        TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                        textRange.Load(fileStream, DataFormats.Xaml);
                    }

                    // The separator is shown only when the profile has a web link and the
                    // ShowImportantFixInfo setting is on.
                    if (!string.IsNullOrEmpty(fixProfile.WebLink) && Settings.Default.ShowImportantFixInfo)
                    {
                        BlogTextSeparator.Visibility = Visibility.Visible;
                    } else
                    {
                        BlogTextSeparator.Visibility = Visibility.Collapsed;  
                    }

                    if (tab != "edit") await ReplaceHyperlinksWithImages(richTextBox, fixProfile);
                }
                else
                {
                    
                    if (File.Exists(rtfFilePath))
                    {

                        using (FileStream fileStream = new FileStream(rtfFilePath, FileMode.Open))
                        {
                            TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                            textRange.Load(fileStream, DataFormats.Rtf);
                        }

                        if (!string.IsNullOrEmpty(fixProfile.WebLink) && Settings.Default.ShowImportantFixInfo)
                        {
                            BlogTextSeparator.Visibility = Visibility.Visible;
                        } else
                        {
                            BlogTextSeparator.Visibility = Visibility.Collapsed;  
                        }
                        
                        if (tab != "edit") await ReplaceHyperlinksWithImages(richTextBox, fixProfile);
                        CorrectParagraphMargin(richTextBox);

                    }
                    else
                    {
                        if (File.Exists(textFilePath))
                        {

                            using (FileStream fileStream = new FileStream(textFilePath, FileMode.Open))
                            {
                                TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                                textRange.Load(fileStream, DataFormats.Text);
                            }

                            if (!string.IsNullOrEmpty(fixProfile.WebLink) && Settings.Default.ShowImportantFixInfo)
                            {
                                BlogTextSeparator.Visibility = Visibility.Visible;
                            } else
                            {
                                BlogTextSeparator.Visibility = Visibility.Collapsed;  
                            }

                        }
                        else
                        {
                            // With no description file at all, the box is cleared so it does not
                            // keep the previous profile's text.
                            TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);

                            textRange.Text = "";
                            BlogTextSeparator.Visibility = Visibility.Collapsed;  
                        }
                    }
                }
        
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
                Console.WriteLine("Error loading fix description");
            }

        }
        
        /// <summary>
        /// The checkbox is shown only for DirectX 10 or 11 profiles that allow 3D fix installation.
        /// When installation is not allowed, the CM state false is saved to the profile file.
        /// IsChecked is then taken from fixProfile.ForceCm in every case, even while the box is
        /// hidden.
        /// </summary>
        public void initializeCompatiblityModeCheckBox(FixProfile fixProfile)
        {
            if (fixProfile.RenderApi == RenderApi.DirectX11 || fixProfile.RenderApi == RenderApi.DirectX10)
            {

                if (fixProfile.Allow3dFixInstallation == 0) {

                    checkBox_ForceCM.Visibility = Visibility.Collapsed;

                    visionHelper.SaveCmStateToFixProfileFile(false, fixProfile);

                } else {

                    checkBox_ForceCM.Visibility = Visibility.Visible;

                }
                
            } else
            {
                checkBox_ForceCM.Visibility = Visibility.Collapsed;
            }
            
            checkBox_ForceCM.IsChecked = fixProfile.ForceCm;
        }
        
        
}
}
