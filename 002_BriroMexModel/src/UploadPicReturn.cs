/*
 * Carries one status string, exposed as a public field rather than a property.
 */
namespace BriroMexModel
{
    public class UploadPicReturn
    {
        public string status;
    }
}
