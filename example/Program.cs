/*
 * Feeds console lines to Host until input ends or the game quits.
 */
using System;

Host.Start();
for (string line; (line = Console.ReadLine()) != null && Host.Do(line);)
{
}
