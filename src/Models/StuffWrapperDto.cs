/*
 * Wraps one StuffDto under AllStuff, the element type of AllStuffsResultDto.Items.
 */
namespace SymeNia.Models
{
    public class StuffWrapperDto
    {
        public StuffDto AllStuff { get; set; }
    }
}
