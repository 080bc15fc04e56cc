namespace Valbeza.Controls.Core
{
    /// <summary>Marks the parameters that ribbon buttons give their commands.</summary>
    public interface IButtonCommandParameter
    {
    }
}
