/*
 * Loads game icons for fix profiles from disk into frozen WPF bitmaps, falling back to a bundled
 * default image, and tries to replace small, placeholder or registry-derived icons with downloaded
 * ones. ReadIcon picks which file to read and LoadBitmapImageAsync decodes it on a worker thread.
 * getBetterIconFromInternet downloads from the profile's IconUrl and then falls through to
 * getDefaultSteamIcon, which builds a URL from SteamAppId. Each download is written to a
 * ".download" file and moved over "icon.<ext>" in the profile folder only after it completes, and
 * then the profile's IconPath is updated. The per-profile IconDownloadActive flag stops a second
 * call from starting while the IconUrl download runs.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media.Animation;
using FixManager.Model;
using System.Text.RegularExpressions;

namespace FixManager.Helpers
{
    public static class IconHelper
    {
        /// <summary>
        /// When true, the main window shows its loading indicator as an IconUrl download starts;
        /// the indicator is hidden afterwards whether or not this is set.
        /// </summary>
        public static bool enableLoadingScreen;

        /// <summary>
        /// A missing or zero-byte file makes the method switch to default_icon.jpg in the current
        /// directory, or return null when fallBackToDefaultIcon is false; any decode failure is
        /// logged and also yields null.
        /// </summary>
        public static async Task<BitmapImage> ReadIcon(string path, bool fallBackToDefaultIcon)
        {
            string iconPath = path;
            string defaultIconPath = Path.Combine(Directory.GetCurrentDirectory(), "default_icon.jpg");

            if (File.Exists(iconPath))
            {
                // A zero-length file exists but cannot decode, so it is handled like a missing
                // icon and deleted, and doesIconExistInProfileFolder will no longer find it
                // afterwards.
                if (new FileInfo(iconPath).Length == 0)
                {
                    Console.WriteLine("Warning: Icon with 0 kb size: " + iconPath);

                    try
                    {
                        string deletePath = iconPath;
                        // The switch happens before the delete, so the default icon is still
                        // chosen even if File.Delete throws.
                        iconPath = defaultIconPath;
                        Console.WriteLine("Deleting defective icon: " + iconPath);
                        File.Delete(deletePath);
                    }
                    catch (Exception e)
                    {
                        VisionHelper.LogError(e);
                        Console.WriteLine("Error deleting icon");
                    }
                    
                }
            }
            else
            {
                iconPath = defaultIconPath;
            }

            // A changed path means a fallback happened. For example, a missing "P\icon.png" with
            // fallBackToDefaultIcon false returns null. If path is already default_icon.jpg and
            // that file is missing, nothing changes here and the load below throws, which returns
            // null.
            if (iconPath != path)
            {
                if (fallBackToDefaultIcon == false)
                {
                    Console.WriteLine("Icon could not be loaded");
                    return null;
                }
            }

            try
            {
                return await LoadBitmapImageAsync(iconPath, BitmapCreateOptions.None);
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
                Console.WriteLine("Icon could not be loaded. Icon Path: " + iconPath);
                return null;
            }
        }

        /// <summary>
        /// The whole file is copied into memory and decoded with OnLoad caching during EndInit, so
        /// no handle to the file stays open and later File.Delete or File.Move calls on it can
        /// succeed. Freeze makes the bitmap usable from the UI thread even though
        /// LoadBitmapImageAsync creates it on a pool thread. A missing or unreadable file throws to
        /// the caller.
        /// </summary>
        public static BitmapImage LoadBitmapImage(string bitmapFilePath, BitmapCreateOptions bitmapCreateOption = BitmapCreateOptions.None)
        {
            BitmapImage bitmapImage = new BitmapImage();

            var tempStream = new MemoryStream();
            byte[] fileContent = File.ReadAllBytes(bitmapFilePath);
            tempStream.Write(fileContent, 0, fileContent.Length);
            // Write leaves the position at the end, and the decoder reads from the current
            // position, so it must be rewound.
            tempStream.Position = 0;

            bitmapImage.BeginInit();
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.CreateOptions = bitmapCreateOption;
            bitmapImage.StreamSource = tempStream;
            bitmapImage.EndInit();
            bitmapImage.Freeze();

            return bitmapImage;
        }

        public static async Task<BitmapImage> LoadBitmapImageAsync(string bitmapFilePath, BitmapCreateOptions bitmapCreateOption = BitmapCreateOptions.None)
        {
            // Decoding runs on the thread pool. Because the task is awaited before Result is read,
            // Result does not block, and a failure surfaces as the original exception.
            var image = Task<BitmapImage>.Run(() =>
            {
                return LoadBitmapImage(bitmapFilePath, bitmapCreateOption);
            });

            await image;
            return image.Result;
        }

        /// <summary>
        /// Returns true at the first of the five fixed icon.* names found in the profile folder.
        /// </summary>
        public static bool doesIconExistInProfileFolder(FixProfile fixProfile)
        {
            MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
            List<string> possibleIconFileNames = new List<string>();
            possibleIconFileNames.Add("icon.ico");
            possibleIconFileNames.Add("icon.png");
            possibleIconFileNames.Add("icon.jpg");
            possibleIconFileNames.Add("icon.gif");
            possibleIconFileNames.Add("icon.bmp");

            foreach (string iconFileName in possibleIconFileNames)
            {
                if (File.Exists(Path.Combine(fixProfile.FixProfilePath, iconFileName)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the file name is compared, case-insensitively, so any folder holding
        /// default_icon.jpg counts. Invalid path input is logged and treated as not a placeholder.
        /// </summary>
        public static bool isPlaceHolderIcon(string iconUrl)
        {
            try
            {
                if (string.Equals(Path.GetFileName(iconUrl), "default_icon.jpg", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Decided by elimination: a path counts when it is not the placeholder and the profile
        /// folder holds no icon.* file.
        /// </summary>
        public static bool isRegistryIcon(string iconUrl, FixProfile fixProfile)
        {
            if (!isPlaceHolderIcon(iconUrl) && !doesIconExistInProfileFolder(fixProfile))
            {
                return true;
            }
            return false;

        }

        public static void deleteIcon(string iconPath)
        {

            try
            {
                // The anchors make the pattern match the whole file name, so names such as
                // default_icon.jpg, or icons stored outside the icon.* scheme, are never deleted
                // here.
                Regex rgx = new Regex("^icon.(png|jpg|gif|bmp|ico)$", RegexOptions.IgnoreCase);
                if (rgx.Match(Path.GetFileName(iconPath)).Success && File.Exists(iconPath))
                {
                    Console.WriteLine("Deleting old icon: " + iconPath);
                    File.Delete(iconPath);
                }
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
                Console.WriteLine("Error deleting icon");
            }
        }

        /// <summary>
        /// Expects the main window to be a MainWindow; the two controls are toggled so exactly one
        /// of them is visible.
        /// </summary>
        public static void showLoadingScreen(bool show)
        {
            MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
            if(show)
            {
                Console.WriteLine("show Loading Screen");
                mainWindow.loadingIcon.Visibility = Visibility.Visible;
                mainWindow.gameIcon.Visibility = Visibility.Collapsed;
            }
            else
            {
                mainWindow.loadingIcon.Visibility = Visibility.Collapsed;
                mainWindow.gameIcon.Visibility = Visibility.Visible;
            }
        }
    
        /// <summary>
        /// Returns null while a download for this profile is active. Returns originalImage
        /// unchanged when neither IconUrl nor SteamAppId is set, or when the image is at least 128
        /// px wide, is not the placeholder, and is not a registry icon with PreferIconDownload on.
        /// originalImage must not be null.
        /// </summary>
        public static async Task<BitmapImage> getBetterIconFromInternet(BitmapImage originalImage, FixProfile fixProfile)
        {
            //replace icon with steam icon (higher quality)
            string extension = "";
            string downloadPathIcon = "";
            if(fixProfile.IconDownloadActive)
            {
                Console.WriteLine("Icon is already being downloaded for game: " + fixProfile.GameTitle);
                return null;
            }

            // With only SteamAppId set, downloadPathIcon stays empty, so ReadIcon("", false) below
            // returns null and control reaches getDefaultSteamIcon.
            if ((!string.IsNullOrEmpty(fixProfile.IconUrl) || !string.IsNullOrEmpty(fixProfile.SteamAppId)))
            {
                if (originalImage.PixelWidth < 128 || isPlaceHolderIcon(fixProfile.IconPath) || (isRegistryIcon(fixProfile.IconPath, fixProfile) && Properties.Settings.Default.PreferIconDownload))
                {
                    Console.WriteLine();
                    Console.WriteLine("------------------ Icon Handling - (trying to get a better icon) ------------------ ");
                    Console.WriteLine();
                    Console.WriteLine("GameTitle: " + fixProfile.GameTitle);
                    Console.WriteLine("Current gameIcon path: " + fixProfile.IconPath);

                    if (originalImage.PixelWidth < 128)
                    {
                        Console.WriteLine("Original Image is too small: " + originalImage.PixelWidth.ToString() + " Pixel");
                    }

                    if (!string.IsNullOrEmpty(fixProfile.IconUrl))
                    {

                        try
                        {
                            extension = Path.GetExtension(fixProfile.IconUrl);
                            downloadPathIcon = Path.Combine(fixProfile.FixProfilePath, "icon" + extension);

                            Console.WriteLine("");
                            Console.WriteLine("Start async Download");
                            Console.WriteLine("Download URL: " + fixProfile.IconUrl);

                            if (enableLoadingScreen)
                            {
                                showLoadingScreen(true);
                            }

                            // The flag is cleared both after a successful download and in the
                            // catch, so a failed download does not block later attempts.
                            fixProfile.IconDownloadActive = true;

                            //download icons in background
                            WebClient azureClient = new WebClient();
                            await azureClient.DownloadFileTaskAsync(new Uri(fixProfile.IconUrl), downloadPathIcon + ".download");

                            fixProfile.IconDownloadActive = false;
                            showLoadingScreen(false);

                            Console.WriteLine("Async Download finished");
                            Console.WriteLine("");

                            // Move with overwrite replaces a file of the same name, for example
                            // when the old icon was icon.png as well.
                            if (doesIconExistInProfileFolder(fixProfile))
                            {
                                deleteIcon(fixProfile.IconPath);
                            }
                            File.Move(downloadPathIcon + ".download", downloadPathIcon, true);
                            fixProfile.IconPath = downloadPathIcon;
                        }
                        catch (Exception e)
                        {
                            VisionHelper.LogError(e);
                            showLoadingScreen(false);
                            fixProfile.IconDownloadActive = false;
                            Console.WriteLine("1. Icon Download failed with URL: " + fixProfile.IconUrl);
                        }
                    }

                    // Accepted only when the file loads and is at least 128 px wide; a 96-px
                    // download is logged and the header-image fallback is tried.
                    BitmapImage newImage = await ReadIcon(downloadPathIcon, false);
                    if(newImage != null && newImage.PixelWidth >= 128)
                    {
                        return newImage;
                    }else if (newImage != null && newImage.PixelWidth < 128)
                    {
                        Console.WriteLine("Downloaded Image is too small: " + newImage.PixelWidth.ToString() + " Pixel");
                    }

                    // The current IconPath is passed as the file to remove once the header image
                    // is in place.
                    return await getDefaultSteamIcon(fixProfile, fixProfile.IconPath);
                }
            }
            return originalImage;

        }

        /// <summary>
        /// Icons are read one profile at a time, but each getBetterIconFromInternet call is not
        /// awaited. The downloads can therefore overlap, and their returned images are discarded;
        /// only the files and the IconPath updates remain.
        /// </summary>
        public static async void getBetterIconsForAllInstalledGames()
        {
            foreach (FixProfile fixProfile in VisionHelper.FixProfiles)
            {
                if (fixProfile.GameInstalled)
                {
                    getBetterIconFromInternet(await IconHelper.ReadIcon(fixProfile.IconPath, true), fixProfile);
                }
            }
        }

        /// <summary>
        /// The download below runs synchronously on the calling thread; only the final ReadIcon is
        /// awaited. The result is always icon.jpg in the profile folder.
        /// </summary>
        public static async Task<BitmapImage> getDefaultSteamIcon(FixProfile fixProfile, string oldIconPath)
        {
            //Download new Icon
            string iconUrl = "http://cdn.edgecast.steamstatic.com/steam/apps/" + fixProfile.SteamAppId + "/header.jpg";

            string downloadPathIcon = Path.Combine(fixProfile.FixProfilePath, "icon.jpg");

            try
            {
                Console.WriteLine("Downloading Steam Icon for game : " + fixProfile.GameTitle);
                TimedWebClient client = new TimedWebClient();
                client.Timeout = 3000; //3s timeout
                // Writing to a ".download" file means a failed download never overwrites an
                // existing icon.jpg, and the catch leaves IconPath unchanged.
                client.DownloadFile(iconUrl, downloadPathIcon + ".download");

                //Delete Icon in FixProfile
                deleteIcon(oldIconPath);
                File.Move(downloadPathIcon + ".download", downloadPathIcon, true);
                fixProfile.IconPath = downloadPathIcon;
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
                Console.WriteLine("2. Download failed for icon: " + iconUrl);
            }

            // Returns an existing icon.jpg even when this download failed, and returns null when
            // icon.jpg is missing or empty.
            return await ReadIcon(downloadPathIcon, false);
        }
    }
}
