/*
 * Recovers the HTML shown inside a quiz answer button by walking the view nesting that
 * QuizQuestionPage.CreateViewButton builds, then cutting it down to the text between the literal
 * body tags.
 */
using System;
using System.Text.RegularExpressions;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.ViewElement;
using Xamarin.Forms;

namespace MobileApp.Ui.Pages
{
    public static class ButtonElementHelper
    {
        public static string GetHtmlBodyContent(View viewButton)
        {
            // Any other view shape throws InvalidCastException, and the web element's source must
            // be an HtmlWebViewSource.
            string htmlContent = ((HtmlWebViewSource)((WebElement)((StackLayoutDefault)((RelativeLayout)((ContentView)((ContentView)viewButton).Content).Content).Children[0]).Children[0]).Source).Html;
            //Extract body section
            Regex regex = new Regex("<body>");
            Match match = regex.Match(htmlContent);
            // Without a literal `<body>` the whole HTML is returned; without `</body>`, everything
            // after `<body>` is kept.
            if (match.Success)
            {
                htmlContent = htmlContent.Substring(match.Index + match.Length);
                regex = new Regex("</body>");
                match = regex.Match(htmlContent);
                if (match.Success)
                {
                    htmlContent = htmlContent.Substring(0, match.Index);
                }
            }

            return htmlContent;
        }
    }
}
