/// <summary>
/// A table accessor that builds its rows from a loaded table when it is bound.
/// </summary>
public interface IDataConstructor
{
    void ConstructForm(DataTable dataTable);
}
