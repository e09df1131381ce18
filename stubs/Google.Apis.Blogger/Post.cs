// Stand-in for the data type Google.Apis.Blogger.v3.Data.Post of Google's Blogger API client library.
// Only the members 3D Fix Manager reads; the program's own XamlHelper requests the Blogger v3 API and
// reads its JSON answer into this type.
using System;

namespace Google.Apis.Blogger.v3.Data
{
    public class Post
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public string Url { get; set; }

        public DateTime? Published { get; set; }

        public DateTime? Updated { get; set; }
    }
}
