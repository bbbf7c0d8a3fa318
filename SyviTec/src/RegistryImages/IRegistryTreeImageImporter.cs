namespace SyviTec.RegistryImages
{
    public interface IRegistryTreeImageImporter
    {
        RegistryTreeImage ImportRegistryTreeImage();
    }
}
