public interface IDependencyLoader
{
    void Load();
}
