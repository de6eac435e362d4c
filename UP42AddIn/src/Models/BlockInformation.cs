/*
 * Declares BlockInformation as an empty public class with no members of its own.
 */
namespace UP42.Core.CatalogModels.Api.Response
{
    public class BlockInformation
    {
    }
}
