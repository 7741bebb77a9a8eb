/*
 * A CollectionView subclass that adds no members of its own.
 */
namespace RensaTix.Controls;

public class PELTAVIAChatCollectionView : CollectionView
{
}
