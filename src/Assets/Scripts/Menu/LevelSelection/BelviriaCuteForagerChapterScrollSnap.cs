using UnityEngine;

public class BelviriaCuteForagerChapterScrollSnap : BelviriaScrollRectHorizontalSnap
{
	public BelviriaMenuChapter menuChapter;

	protected override void Start()
	{
		base.Start();
		// no chapter highlighted yet: the first Update reports the centred one
		minButtonNum = -1;
	}

	protected override void UpdateHighlightedData()
	{
		base.UpdateHighlightedData();
		// Passes the index the base class just picked to the chapter menu.
		menuChapter.SetHighlightedChapter(minButtonNum);
	}
}
