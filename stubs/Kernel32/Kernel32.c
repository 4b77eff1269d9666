/*
 * Stand-in for the two Windows Kernel32.dll calls the program makes (TaskScheduler's short
 * busy wait), for running under Mono where that library can't be had. The program's build
 * compiles it into libKernel32.so beside TerrainApp.exe, where Mono finds it for
 * [DllImport("Kernel32.dll")]. The counter is the monotonic clock in nanoseconds.
 */
#include <time.h>

typedef int BOOL;

BOOL QueryPerformanceFrequency(long long *frequency)
{
	*frequency = 1000000000LL;
	return 1;
}

BOOL QueryPerformanceCounter(long long *counter)
{
	struct timespec now;
	clock_gettime(CLOCK_MONOTONIC, &now);
	*counter = (long long)now.tv_sec * 1000000000LL + now.tv_nsec;
	return 1;
}
