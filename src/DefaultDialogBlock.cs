/*
 * Holds two integer ids, undoneMissionId and undoneDialogId, marked Serializable.
 */
using System;

[Serializable]
public class DefaultDialogBlock
{
    public int undoneMissionId;
    public int undoneDialogId;
}
