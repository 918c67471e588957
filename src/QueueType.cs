/// <summary>
/// The kind of timed job a queue item stands for (QueueItem.classType).
/// </summary>
public enum QueueType
{
	BuildingQueue,
	ResearchQueue,
	TrainningQueue,
	WallTrainingQueue,
	MarchQueue,
	ScoutQueue,
	WildernessQueue
}
