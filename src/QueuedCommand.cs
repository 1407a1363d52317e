/*
 * Value type that pairs a Console.CommandCallback with its string argument array.
 */
using UnityEngine;

struct QueuedCommand
{
	public Console.CommandCallback command;
	public string[] args;
}
