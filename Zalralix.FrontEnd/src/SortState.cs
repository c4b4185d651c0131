/*
 * Sort direction: Ascending is 0, Descending 1, Neither 2.
 */
namespace Zalralix.FrontEnd
{
    enum SortState : int
    {
        Ascending,
        Descending,
        Neither
    }
}
