/*
 * Names scroll directions, up or down in large or small steps, or none.
 */
namespace Sony.Vegas.Slideshow
{
    internal enum ScrollMode
    {
        None,
        UpLarge,
        UpSmall,
        DownSmall,
        DownLarge
    }
}
