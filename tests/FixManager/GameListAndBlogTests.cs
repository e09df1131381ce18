/*
 * Tests the conversion of Blogger post HTML, release notes and fix-state text into WPF XAML. The
 * checks cover nesting, escaping, links and finding the download link. The `paragraphsOf` helper
 * parses the produced XAML section and returns the inner markup of each paragraph, so the
 * assertions compare plain strings. The last tests cover the Blogger API URL built for a blogspot
 * post and the game-list filter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FixManager.Helpers;
using FixManager.Model;
using Google.Apis.Blogger.v3.Data;
using Xunit;

namespace Tests.FixManager
{
    public class GameListAndBlogTests
    {
        private static List<string> paragraphsOf(List<string> xamlLines)
        {
            // The lines must join into one well-formed `Section` element, so any broken markup
            // fails the parse. Serialising a child node on its own repeats the default XAML
            // namespace, which is removed so the expected strings stay short.
            XElement section = XElement.Parse(string.Join("\n", xamlLines));
            Assert.Equal("Section", section.Name.LocalName);
            return section.Elements().Select(paragraph => string.Concat(paragraph.Nodes().Select(node => node.ToString(SaveOptions.DisableFormatting)))
                .Replace(" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"", "")).ToList();
        }

        [Fact]
        public void ConvertToXamlCode_MakesParagraphsOfTheBlocks_LinksOfAnchorsAndImages_AndFindsTheDownload()
        {
            var post = new Post
            {
                Title = "Game Fix",
                Content = "<div>Fix for <b>Game</b> &amp; more<br />line 2</div>" +
                          "<a href=\"http://img.example/shot.jps\"><img src=\"http://img.example/thumb.jpg\" /></a>" +
                          "<p><img src=\"http://img.example/alone.png\"> <a href=\"#top\">top</a></p>" +
                          "<p><a href=\"https://files.example/Game.Fix.zip?dl=1\">Download</a></p>"
            };
            string downloadLink = "";
            string title = "";

            List<string> paragraphs = paragraphsOf(XamlHelper.ConvertToXamlCode(post, ref downloadLink, ref title));

            // The div becomes a paragraph, with `b` becoming Bold and `br` becoming LineBreak, and
            // the entity stays escaped. An anchor around an image becomes a hyperlink to the
            // anchor's href, with the href as its text. A lone image links to its src, and the
            // `#top` anchor keeps only its text.
            Assert.Equal(new[]
            {
                "Fix for <Bold>Game</Bold> &amp; more<LineBreak />line 2",
                "<Hyperlink NavigateUri=\"http://img.example/shot.jps\">http://img.example/shot.jps</Hyperlink>",
                "<Hyperlink NavigateUri=\"http://img.example/alone.png\">http://img.example/alone.png</Hyperlink> top",
                "<Hyperlink NavigateUri=\"https://files.example/Game.Fix.zip?dl=1\">Download</Hyperlink>"
            }, paragraphs);
            // The link to a `.zip` archive, query string included, becomes the download link, and
            // the post title is returned through the `title` ref.
            Assert.Equal("https://files.example/Game.Fix.zip?dl=1", downloadLink);
            Assert.Equal("Game Fix", title);
        }

        [Fact]
        public void ConvertToXamlCode_KeepsBrokenHtmlWellFormed_AndTheOldDownloadLinkWithoutAnArchive()
        {
            var post = new Post { Title = "T", Content = "<b>bold <i>both</b> rest</i> <!-- more --><u>open<p>a < b</p><a href=\"http://site.example/page.html\">page</a>" };
            string downloadLink = "http://old.example/Fix.7z";
            string title = "";

            List<string> paragraphs = paragraphsOf(XamlHelper.ConvertToXamlCode(post, ref downloadLink, ref title));

            // The misnested italic is closed inside Bold, and its remainder becomes plain text.
            // The comment is dropped, and the unclosed `u` is closed at the paragraph's end.
            Assert.Equal("<Bold>bold <Italic>both</Italic></Bold> rest <Underline>open</Underline>", paragraphs[0]);
            Assert.Equal("a &lt; b", paragraphs[1]);
            // The only link points to an `.html` page, not an archive, so the download link passed
            // in is kept.
            Assert.Equal("http://old.example/Fix.7z", downloadLink);
        }

        [Fact]
        public void ConvertReleaseNotesToXamlCode_KeepsTheLinesOfTheNotes()
        {
            List<string> paragraphs = paragraphsOf(XamlHelper.ConvertReleaseNotesToXamlCode("Fix updates available<br>Version 2.1:<br>- Game & Co<br>"));

            // The notes stay in one paragraph. Each `br` becomes a LineBreak, including a trailing
            // one, and the bare ampersand is escaped.
            Assert.Equal(new[] { "Fix updates available<LineBreak />Version 2.1:<LineBreak />- Game &amp; Co<LineBreak />" }, paragraphs);
        }

        [Fact]
        public void ConvertFixStateInfoToXamlInlines_ShowsTheStoredNewLinesAsLineBreaks()
        {
            // The verbatim string holds a literal backslash and n, not a newline. It is this
            // stored two-character sequence that becomes a LineBreak.
            Assert.Equal("Needs the <Bold>DX11</Bold> exe.<LineBreak />Disable the in-game overlay.",
                XamlHelper.ConvertFixStateInfoToXamlInlines(@"Needs the <b>DX11</b> exe.\nDisable the in-game overlay."));
        }

        [Fact]
        public void getGoogleBloggerApiPath_AsksForTheBlogOfABlogspotPostOnly()
        {
            // Only a blogspot post URL is accepted, and it is URL-encoded into the `byurl` query.
            // The blog root, another host and null all yield an empty string.
            Assert.Equal("https://www.googleapis.com/blogger/v3/blogs/byurl?url=http%3A%2F%2Fhelixmod.blogspot.com%2F2018%2F09%2Funity-universal-fix.html",
                XamlHelper.getGoogleBloggerApiPath("http://helixmod.blogspot.com/2018/09/unity-universal-fix.html"));
            Assert.Equal("", XamlHelper.getGoogleBloggerApiPath("http://helixmod.blogspot.com/"));
            Assert.Equal("", XamlHelper.getGoogleBloggerApiPath("https://www.example.com/2018/09/fix.html"));
            Assert.Equal("", XamlHelper.getGoogleBloggerApiPath(null));
        }

        [Fact]
        public void isShownByFilter_MatchesTitleInstallationAndFixType()
        {
            var migoto = new FixProfile { GameTitle = "The Witcher 3", GameInstalled = true, WrapperType = WrapperType._3dmigoto_DX11, GameEngine = "Unreal Engine 4", FixState = FixState.WorksOutOfTheBox };
            migoto.DownloadUrls.Add("http://fixes.example/Witcher3.zip");
            var notFixed = new FixProfile { GameTitle = "Unfixed Game", WrapperType = WrapperType.None, CompatibleToNvidiaDx11 = 1, DriverVersionNvidiaDx11 = "0.6.164", CompatibleToVr = 1 };

            // Title search is case-insensitive on a substring.
            Assert.True(VisionHelper.isShownByFilter(migoto, "witcher", true, 0));
            Assert.False(VisionHelper.isShownByFilter(migoto, "doom", false, 0));
            Assert.False(VisionHelper.isShownByFilter(notFixed, "", true, 0));

            // Filters 1 to 10 are evaluated in order for each profile. The two profiles differ in
            // install state, wrapper type, engine, fix state and compatibility fields, so each
            // filter's result is pinned for both.
            Assert.Equal(new[] { true, false, false, false, false, true, false, false, false, true }, Enumerable.Range(1, 10).Select(filter => VisionHelper.isShownByFilter(migoto, "", false, filter)));
            Assert.Equal(new[] { false, false, false, false, true, false, true, false, false, false }, Enumerable.Range(1, 10).Select(filter => VisionHelper.isShownByFilter(notFixed, "", false, filter)));

            Assert.True(VisionHelper.isShownByFilter(notFixed, "", false, 12));
            // Filter 13 depends on the DX11 driver version. It is false for "0.6.164" and becomes
            // true once the version is "Default".
            Assert.False(VisionHelper.isShownByFilter(notFixed, "", false, 13));
            notFixed.DriverVersionNvidiaDx11 = "Default";
            Assert.True(VisionHelper.isShownByFilter(notFixed, "", false, 13));
            Assert.True(VisionHelper.isShownByFilter(notFixed, "", false, 14));
            Assert.False(VisionHelper.isShownByFilter(migoto, "", false, 14));
        }
    }
}
