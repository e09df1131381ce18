using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Google.Apis.Blogger.v3.Data;

namespace FixManager.Helpers
{
    /// <summary>
    /// Fix descriptions from the HelixMod blog, release notes and fix state infos as XAML
    /// </summary>
    public static class XamlHelper
    {
        public static UIElement ConvertFixStateInfoToXamlToolTip(string fixStateInfo, bool asToolTip = true) { throw new NotImplementedException("issue 11"); }
        public static string getGoogleBloggerApiPath(string webLink) { throw new NotImplementedException("issue 11"); }
        public static Task<Post> getPostFromHelixBlog(string apiPath) { throw new NotImplementedException("issue 11"); }
        public static List<string> ConvertToXamlCode(Post post, ref string newDownloadLink, ref string postTitle) { throw new NotImplementedException("issue 11"); }
        public static List<string> ConvertReleaseNotesToXamlCode(string releaseNotes) { throw new NotImplementedException("issue 11"); }
        public static Stream GenerateStreamFromString(List<string> lines) { throw new NotImplementedException("issue 11"); }
    }
}
