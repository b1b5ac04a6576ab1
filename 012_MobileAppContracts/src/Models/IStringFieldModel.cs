/*
 * A labelled string value, such as a link, with an Authorize flag.
 */
namespace MobileApp.Contracts.Models
{
    public interface IStringFieldModel
    {
        string Label { get; set; }
        string Value { get; set; }
        bool Authorize { get; set; }
    }   
}
