namespace TorroRex.Entities.API.Models
{
    /// <summary>A lookup entry: an enum member's number, label and name.</summary>
    public class IdLabelValueDto
    {
        public int Id { get; set; }
        public string Label { get; set; }
        public string Value { get; set; }

        public IdLabelValueDto(int id, string label, string value)
        {
            Id = id;
            Label = label;
            Value = value;
        }
    }
}
