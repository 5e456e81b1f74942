/// <summary>
/// Boss stages: draining until Active, demanding items while Active, Done once reverted.
/// </summary>
public enum BossMood { Start, Active, Done }
