// Stand-in for MarkdownDeep: Markdown.Transform turns Markdown text into HTML, the work done by Markdig.
namespace MarkdownDeep
{
    public class Markdown
    {
        public string Transform(string str)
        {
            return Markdig.Markdown.ToHtml(str);
        }
    }
}
