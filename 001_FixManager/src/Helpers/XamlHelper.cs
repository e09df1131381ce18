using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using FixManager.Properties;
using Google.Apis.Blogger.v3.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FixManager.Helpers
{
    /// <summary>
    /// Fix descriptions from the HelixMod blog, release notes and fix state infos as XAML
    /// </summary>
    public static class XamlHelper
    {
        private const string FlowDocumentNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string BloggerApi = "https://www.googleapis.com/blogger/v3/blogs/";
        private static readonly string[] blockTags = { "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "li", "ul", "ol", "tr", "table", "blockquote", "hr" };
        private static readonly Dictionary<string, string> inlineTags = new Dictionary<string, string>
        {
            { "a", "Hyperlink" }, { "b", "Bold" }, { "strong", "Bold" }, { "i", "Italic" }, { "em", "Italic" }, { "u", "Underline" }
        };

        /// <summary>
        /// The fix state info (text with the same tags as a blog post) as a text block: for the tool tip of the fix state icon, or wrapped in the installation tab
        /// </summary>
        public static UIElement ConvertFixStateInfoToXamlToolTip(string fixStateInfo, bool asToolTip = true)
        {
            // The inlines are parsed as XAML, so their text must already be escaped; malformed
            // markup makes XamlReader.Parse throw. The 400 width keeps the tool tip wrapping.
            var textBlock = (TextBlock)XamlReader.Parse("<TextBlock xmlns=\"" + FlowDocumentNamespace + "\">" + ConvertFixStateInfoToXamlInlines(fixStateInfo) + "</TextBlock>");
            textBlock.TextWrapping = TextWrapping.Wrap;
            if (asToolTip)
                textBlock.MaxWidth = 400;
            else
                textBlock.Margin = new Thickness(5);
            return textBlock;
        }

        /// <summary>
        /// The fix state info as the content of a text block: it is stored with escaped new lines (\n), which are its line breaks
        /// </summary>
        internal static string ConvertFixStateInfoToXamlInlines(string fixStateInfo)
        {
            // The two characters backslash and n become <br>. A TextBlock holds no paragraphs, so
            // paragraphs are joined by line breaks too. Null gives an empty block.
            return string.Join("<LineBreak />", ConvertHtmlToXamlParagraphs((fixStateInfo ?? "").Replace(@"\n", "<br>"), new List<string>()));
        }

        /// <summary>
        /// The Blogger API request for the blog that holds a Blogspot post (https://name.blogspot.tld/yyyy/mm/post.html); empty for other links
        /// </summary>
        public static string getGoogleBloggerApiPath(string webLink)
        {
            Match post = Regex.Match(webLink ?? "", @"^https?://[\w-]+\.blogspot\.[a-z.]+/\d{4}/\d{2}/[^?#\s]+\.html", RegexOptions.IgnoreCase);
            return post.Success ? BloggerApi + "byurl?url=" + Uri.EscapeDataString(post.Value) : "";
        }

        /// <summary>
        /// The post: the blog's id by its url, then the post by its path (with the Blogger API key of the settings)
        /// </summary>
        public static async Task<Post> getPostFromHelixBlog(string apiPath)
        {
            // Starts with "&" because both request URLs already carry a "?" parameter; without a
            // key, the requests go out without one.
            string key = string.IsNullOrEmpty(Settings.Default.BloggerApiKey) ? "" : "&key=" + Settings.Default.BloggerApiKey;
            // Precondition: apiPath comes from getGoogleBloggerApiPath. The 4 skips "url=", and
            // the escaped post URL after it is decoded back.
            string postUrl = Uri.UnescapeDataString(apiPath.Substring(apiPath.IndexOf("url=", StringComparison.Ordinal) + 4));
            using (var client = new HttpClient())
            {
                // The blog lookup gives the id; the post is then asked for by its path, e.g.
                // "/2019/12/unreal-engine-4-universal-fix-2.html". A failed HTTP request throws to
                // the caller.
                string blogId = (string)JObject.Parse(await client.GetStringAsync(apiPath + key))["id"];
                string postJson = await client.GetStringAsync(BloggerApi + blogId + "/posts/bypath?path=" + Uri.EscapeDataString(new Uri(postUrl).AbsolutePath) + key);
                return JsonConvert.DeserializeObject<Post>(postJson);
            }
        }

        /// <summary>
        /// The post's content as the lines of a XAML section; the title and the first link to an archive (the fix download) are handed back
        /// </summary>
        public static List<string> ConvertToXamlCode(Post post, ref string newDownloadLink, ref string postTitle)
        {
            var links = new List<string>();
            List<string> lines = toXamlSection(ConvertHtmlToXamlParagraphs(post.Content, links));
            postTitle = post.Title;
            // The converter adds only absolute, well-formed URLs, so new Uri does not throw here.
            // The test runs on the path alone, so "fix.zip?dl=1" still counts as an archive; the
            // first archive link wins.
            string downloadLink = links.FirstOrDefault(link => Regex.IsMatch(new Uri(link).AbsolutePath, @"\.(zip|7z|rar)$", RegexOptions.IgnoreCase));
            // With no archive link, the caller's previous download link is kept; the title is
            // always replaced.
            if (downloadLink != null)
                newDownloadLink = downloadLink;
            return lines;
        }

        /// <summary>
        /// Change notes (lines joined by &lt;br&gt;) as the lines of a XAML section
        /// </summary>
        public static List<string> ConvertReleaseNotesToXamlCode(string releaseNotes)
        {
            return toXamlSection(ConvertHtmlToXamlParagraphs(releaseNotes, new List<string>()));
        }

        public static Stream GenerateStreamFromString(List<string> lines)
        {
            // Lines joined by "\n" as UTF-8 without a byte order mark; the stream starts at
            // position 0.
            return new MemoryStream(Encoding.UTF8.GetBytes(string.Join("\n", lines)));
        }

        /// <summary>
        /// HTML as the inner XAML of paragraphs: block tags start a paragraph; br, a, img, b/strong, i/em and u become LineBreak, Hyperlink
        /// (an image without a link around it links to itself), Bold, Italic and Underline; other tags are dropped; text is decoded and escaped.
        /// The URLs of the links are added to links in their order
        /// </summary>
        internal static List<string> ConvertHtmlToXamlParagraphs(string html, List<string> links)
        {
            var paragraphs = new List<string>();
            var paragraph = new StringBuilder();
            // Open inline elements with the paragraph length right after their opening tag and,
            // for links, the URL.
            var open = new Stack<(string element, int start, string url)>();
            Action<string> close = element =>
            {
                // Pops up to and including the innermost open element of that name, closing the
                // elements opened inside it too, so the output stays well nested. A closing tag
                // with nothing open of its name is dropped.
                while (open.Any(entry => entry.element == element))
                {
                    var entry = open.Pop();
                    // A link that got no text (e.g. <a href="x"><img src="y"></a>, where the image
                    // is dropped) shows its own URL, so it stays visible.
                    if (entry.element == "Hyperlink" && paragraph.Length == entry.start)
                        paragraph.Append(SecurityElement.Escape(entry.url));
                    paragraph.Append("</" + entry.element + ">");
                    if (entry.element == element)
                        break;
                }
            };

            // Comments are removed first. The appended "<p>" flushes the last paragraph through
            // the block-tag branch. A lone "<" (as in "a < b") is matched as plain text.
            foreach (Match token in Regex.Matches(Regex.Replace(html ?? "", "<!--[\\s\\S]*?-->", "") + "<p>", @"<(/?)(\w+)([^>]*)>|[^<]+|<"))
            {
                if (!token.Groups[2].Success)
                {
                    // Decode first, then escape: the other order would turn "&amp;" into
                    // "&amp;amp;".
                    paragraph.Append(SecurityElement.Escape(WebUtility.HtmlDecode(token.Value)));
                    continue;
                }
                string tag = token.Groups[2].Value.ToLowerInvariant();
                bool closing = token.Groups[1].Value == "/";
                // Takes the first quoted href or src; unquoted attributes give "". The value is
                // decoded because attributes carry entities such as &amp;.
                string url = WebUtility.HtmlDecode(Regex.Match(token.Groups[3].Value, "(?:href|src)\\s*=\\s*[\"']([^\"']*)", RegexOptions.IgnoreCase).Groups[1].Value);
                // Relative or malformed URLs are not links: their a tag is dropped, and its text
                // is kept.
                bool isLink = Uri.IsWellFormedUriString(url, UriKind.Absolute);
                // Opening and closing block tags both end the paragraph. All open inlines are
                // closed first so each paragraph is well formed; whitespace-only paragraphs are
                // skipped.
                if (blockTags.Contains(tag))
                {
                    while (open.Count > 0)
                        close(open.Peek().element);
                    if (paragraph.ToString().Trim().Length > 0)
                        paragraphs.Add(paragraph.ToString().Trim());
                    paragraph.Clear();
                }
                else if (tag == "br")
                {
                    paragraph.Append("<LineBreak />");
                }
                else if (tag == "img" && isLink && !open.Any(entry => entry.element == "Hyperlink"))
                {
                    links.Add(url);
                    paragraph.Append("<Hyperlink NavigateUri=\"" + SecurityElement.Escape(url) + "\">" + SecurityElement.Escape(url) + "</Hyperlink>");
                }
                else if (inlineTags.TryGetValue(tag, out string element) && closing)
                {
                    close(element);
                }
                else if (inlineTags.TryGetValue(tag, out element) && (element != "Hyperlink" || isLink && !open.Any(entry => entry.element == "Hyperlink")))
                {
                    if (element == "Hyperlink")
                        links.Add(url);
                    paragraph.Append(element == "Hyperlink" ? "<Hyperlink NavigateUri=\"" + SecurityElement.Escape(url) + "\">" : "<" + element + ">");
                    // The length is taken after the opening tag, so an unchanged length at close
                    // means the link is empty.
                    open.Push((element, paragraph.Length, url));
                }
            }
            return paragraphs;
        }

        private static List<string> toXamlSection(List<string> paragraphs)
        {
            // The namespace lets XamlReader load the joined lines as a Section.
            var lines = new List<string> { "<Section xmlns=\"" + FlowDocumentNamespace + "\">" };
            lines.AddRange(paragraphs.Select(paragraph => "<Paragraph>" + paragraph + "</Paragraph>"));
            lines.Add("</Section>");
            return lines;
        }
    }
}
