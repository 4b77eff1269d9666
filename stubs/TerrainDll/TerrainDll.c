/*
 * Stand-in for TerrainDll.dll, the native terrain engine of the editor, which can't be had.
 * The program's build compiles it into libTerrainDll.so beside TerrainApp.exe (and beside the
 * test assembly), where Mono finds it for [DllImport("TerrainDll.dll")].
 *
 * It exports only the functions that the managed code calls, with the signatures that
 * 001_TerrainInterop declares. Handles are real allocations that remember what they were
 * created with; tasks finish at once and succeed; no terrain is computed, nothing is rendered,
 * and no file content is read or written.
 *
 * A grid remembers its kind, size, cell size, colour map and ramp links, state flags and lock;
 * its min/max start at 0 and follow what is set (fills, constants, copies). It is complete once
 * a task writing it has run, and empty again when its content is deleted. Every handle passed in
 * is looked up among the live objects, so a deleted or foreign handle counts as none.
 *
 * A simulation's task gives its outputs the task's iteration count; a task over a coarse subpart
 * gives them a coarse result only (complete, but with no iterations and still to be updated).
 */
#include <stdlib.h>
#include <string.h>

typedef int BOOL; /* C# bool: a four-byte Win32 BOOL */
typedef unsigned short WCHAR; /* LPWStr */
typedef struct { float r, g, b, a; } ClearValue;
typedef struct { float x, y, z; } ValueRange;

enum { GRID = 1, SUBPART, TASK, SIM, CACHE, RAMP, SHADER };
enum { TERRAIN = 1, MASK, COLORMAP, VECTORMAP };

typedef struct Obj {
	struct Obj *next;
	int type, kind, width, height, state, locks, refs;
	int empty, erosion, coarse, started, histogram, willHistogram, available, willBeAvailable, hasValue;
	float cell, min, max, done, future, iterations, value;
	struct Obj *grid, *colorMap, *ramp, *source, *out[7];
	int *slot;
	char *name;
} Obj;

static Obj *objects;
static int gridCount;
static long long gridBytes;

static Obj *make(int type)
{
	Obj *o = calloc(1, sizeof(Obj));
	if (!o) return NULL;
	o->type = type;
	o->refs = 1;
	o->next = objects;
	objects = o;
	return o;
}

/* The live object of that type the handle names, or NULL. */
static Obj *get(void *h, int type)
{
	Obj *o;
	for (o = objects; h && o; o = o->next)
		if (o == h) return o->type == type ? o : NULL;
	return NULL;
}

static void drop(Obj *o)
{
	Obj **p;
	if (!o) return;
	for (p = &objects; *p; p = &(*p)->next)
		if (*p == o) { *p = o->next; break; }
	if (o->type == GRID) { gridCount--; gridBytes -= 4LL * o->width * o->height; }
	free(o->name);
	free(o);
}

static char *copyText(const char *s)
{
	char *c = malloc(strlen(s ? s : "") + 1);
	if (c) strcpy(c, s ? s : "");
	return c;
}

/* ---- Grids ---- */

static Obj *newGrid(int kind, int width, int height)
{
	Obj *g;
	if (width < 0 || height < 0 || !(g = make(GRID))) return NULL;
	g->kind = kind; g->width = width; g->height = height; g->cell = 1.0f;
	gridCount++;
	gridBytes += 4LL * width * height;
	return g;
}

void *CreateTerrain(int width, int height) { return newGrid(TERRAIN, width, height); }
void *CreateMask(int width, int height) { return newGrid(MASK, width, height); }
void *CreateColorMap(int width, int height) { return newGrid(COLORMAP, width, height); }
void *CreateVectorMap(int width, int height) { return newGrid(VECTORMAP, width, height); }
void DeleteGrid(void *grid) { drop(get(grid, GRID)); }
void IncreaseRgbGridRefCount(void *grid) { Obj *g = get(grid, GRID); if (g) g->refs++; }
void ReleaseRgbGrid(void *grid) { Obj *g = get(grid, GRID); if (g && --g->refs <= 0) drop(g); }

static BOOL isKind(void *grid, int kind) { Obj *g = get(grid, GRID); return g && g->kind == kind; }
BOOL IsATerrain(void *grid) { return isKind(grid, TERRAIN); }
BOOL IsAMask(void *grid) { return isKind(grid, MASK); }
BOOL IsAColorMap(void *grid) { return isKind(grid, COLORMAP); }
BOOL IsAVectorMap(void *grid) { return isKind(grid, VECTORMAP); }

/* A grid is valid once its whole content is computed. */
BOOL IsGridValid(void *grid) { Obj *g = get(grid, GRID); return g && g->done >= 1.0f; }
int GetGridWidth(void *grid) { Obj *g = get(grid, GRID); return g ? g->width : 0; }
int GetGridHeight(void *grid) { Obj *g = get(grid, GRID); return g ? g->height : 0; }
float GetGridCellSize(void *grid) { Obj *g = get(grid, GRID); return g ? g->cell : 0.0f; }
void SetGridCellSize(void *grid, float cellSize) { Obj *g = get(grid, GRID); if (g) g->cell = cellSize; }
float GetGridMinValue(void *grid) { Obj *g = get(grid, GRID); return g ? g->min : 0.0f; }
float GetGridMaxValue(void *grid) { Obj *g = get(grid, GRID); return g ? g->max : 0.0f; }
float GetGridCompletionRate(void *grid) { Obj *g = get(grid, GRID); return g ? g->done : 0.0f; }
float GetGridFutureCompletionRate(void *grid) { Obj *g = get(grid, GRID); return g ? g->future : 0.0f; }
float GetGridAverageFutureIterationCount(void *grid) { Obj *g = get(grid, GRID); return g ? g->iterations : 0.0f; }
void SetGridState(void *grid, int state) { Obj *g = get(grid, GRID); if (g) g->state = state; }
void LockGrid(void *grid) { Obj *g = get(grid, GRID); if (g) g->locks++; }
void UnlockGrid(void *grid) { Obj *g = get(grid, GRID); if (g && g->locks > 0) g->locks--; }

void DeleteGridContent(void *grid)
{
	Obj *g = get(grid, GRID);
	if (!g) return;
	g->done = g->future = g->iterations = g->min = g->max = 0.0f;
	g->histogram = g->willHistogram = g->coarse = 0;
}

void *GetGridColorMap(void *grid) { Obj *g = get(grid, GRID); return g ? get(g->colorMap, GRID) : NULL; }
void SetGridColorMap(void *grid, void *colorMap) { Obj *g = get(grid, GRID); if (g) g->colorMap = get(colorMap, GRID); }
void *GetGridColorRamp(void *grid) { Obj *g = get(grid, GRID); return g ? get(g->ramp, RAMP) : NULL; }
void SetGridColorRamp(void *grid, void *ramp) { Obj *g = get(grid, GRID); if (g) g->ramp = get(ramp, RAMP); }
void SetColorMapIsAvailable(void *grid, BOOL on) { Obj *g = get(grid, GRID); if (g) g->available = on; }
void SetColorMapWillBeAvailable(void *grid, BOOL on) { Obj *g = get(grid, GRID); if (g) g->willBeAvailable = on; }

/* 0: the grid itself needs updating; 1: only its colour map does. */
int ComputeGridToUpdate(void *grid, void *colorMap, void *camera)
{
	Obj *g = get(grid, GRID), *c = get(colorMap, GRID);
	return g && g->future >= 1.0f && c && c->future < 1.0f;
}

/* The four corners of the grid. */
int ComputePickedGridPieces(ValueRange *xyz, void *grid, void *subpart)
{
	Obj *g = get(grid, GRID);
	int i;
	if (!g || !xyz) return 0;
	for (i = 0; i < 4; i++)
	{
		xyz[i].x = (i & 1) ? g->width * g->cell : 0.0f;
		xyz[i].y = (i & 2) ? g->height * g->cell : 0.0f;
		xyz[i].z = 0.0f;
	}
	return 4;
}

/* ---- Masks ---- */

static void setValue(Obj *g, float value) { if (g) g->min = g->max = value; }

void FillMask(void *mask, float value) { Obj *g = get(mask, GRID); setValue(g, value); if (g) g->done = g->future = 1.0f; }
void ApplyStencilOnMask(void *mask, void *stencil, float x, float y) { }
BOOL SaveMask(void *mask, const WCHAR *fileName) { return get(mask, GRID) && fileName; }
void *LoadMask(const WCHAR *fileName) { return fileName ? newGrid(MASK, 0, 0) : NULL; }

void *CopyMask(void *mask)
{
	Obj *g = get(mask, GRID), *c = g ? newGrid(MASK, g->width, g->height) : NULL;
	if (c) { c->cell = g->cell; c->min = g->min; c->max = g->max; c->done = c->future = g->done; }
	return c;
}

/* The memory form holds only the mask's width and height. */
void *SaveMaskToMemory(void *mask, int *size)
{
	Obj *g = get(mask, GRID);
	int *bytes = g ? malloc(2 * sizeof(int)) : NULL;
	*size = bytes ? 2 * sizeof(int) : 0;
	if (bytes) { bytes[0] = g->width; bytes[1] = g->height; }
	return bytes;
}

void *LoadMaskFromMemory(const unsigned char *bytes, int size)
{
	int wh[2];
	if (!bytes || size < (int)sizeof(wh)) return NULL;
	memcpy(wh, bytes, sizeof(wh));
	return newGrid(MASK, wh[0], wh[1]);
}

BOOL AreMaskSubpartValuesEqualToZero(void *mask, void *subpart) { Obj *g = get(mask, GRID); return g && g->max == 0.0f; }
BOOL AreMaskSubpartValuesEqualToOne(void *mask, void *subpart) { Obj *g = get(mask, GRID); return g && g->min == 1.0f; }

/* ---- Colour ramps ---- */

void *CreateTerrainColorRamp(float minAltitude, float maxAltitude, BOOL isAbsolute, int colorCount, const float *positions, const unsigned int *colors)
{
	Obj *r = colorCount < 0 ? NULL : make(RAMP);
	if (r) { r->min = minAltitude; r->max = maxAltitude; r->kind = isAbsolute; r->width = colorCount; }
	return r;
}

void DeleteTerrainColorRamp(void *ramp) { drop(get(ramp, RAMP)); }

/* ---- Subparts: the grid they belong to, and whether anything is left in them ---- */

static Obj *newSubpart(Obj *grid, int empty)
{
	Obj *s = make(SUBPART);
	if (s) { s->grid = grid; s->empty = empty; }
	return s;
}

static Obj *copySubpart(void *subpart)
{
	Obj *s = get(subpart, SUBPART), *c = s ? newSubpart(s->grid, s->empty) : NULL;
	if (c) { c->erosion = s->erosion; c->coarse = s->coarse; }
	return c;
}

static void *inputSubpart(void *grid, void *subpart)
{
	Obj *s = get(subpart, SUBPART), *c = s ? newSubpart(get(grid, GRID), s->empty) : NULL;
	if (c) c->coarse = s->coarse;
	return c;
}

void *CreateEmptySubpart(void) { return newSubpart(NULL, 1); }
void *CreateSubpartCoveringEntireGrid(void *grid) { Obj *g = get(grid, GRID); return g ? newSubpart(g, 0) : NULL; }
void *CreateAccurateSubpartCoveringEntireGrid(void *grid) { return CreateSubpartCoveringEntireGrid(grid); }
void *CreateCoarseSubpartCoveringEntireGrid(void *grid)
{
	Obj *s = CreateSubpartCoveringEntireGrid(grid);
	if (s) s->coarse = 1;
	return s;
}
void *CreateAccurateSubpart(void *subpart) { return copySubpart(subpart); }
void *DuplicateSubpart(void *subpart) { return copySubpart(subpart); }
void DeleteSubpart(void *subpart) { drop(get(subpart, SUBPART)); }
BOOL IsSubpartEmpty(void *subpart) { Obj *s = get(subpart, SUBPART); return !s || s->empty; }

/* What of the grid is neither computed nor about to be. */
void *CreateSubpartToUpdate(void *grid, void *camera) { Obj *g = get(grid, GRID); return g ? newSubpart(g, g->future >= 1.0f && !g->coarse) : NULL; }
void *CreateAccurateSubpartToUpdateWithGrid(void *grid, void *matchingColorMap) { return CreateSubpartToUpdate(grid, NULL); }
void *CreateSubpartWithNoFutureHistogram(void *grid) { Obj *g = get(grid, GRID); return g ? newSubpart(g, g->willHistogram) : NULL; }

BOOL IsSubpartUpToDate(void *grid, void *subpart) { Obj *g = get(grid, GRID); return IsSubpartEmpty(subpart) || (g && g->done >= 1.0f); }
BOOL WillSubpartBeUpToDate(void *grid, void *subpart) { Obj *g = get(grid, GRID); return IsSubpartEmpty(subpart) || (g && g->future >= 1.0f); }

BOOL AreSubpartsEqual(void *subpart0, void *subpart1)
{
	Obj *a = get(subpart0, SUBPART), *b = get(subpart1, SUBPART);
	return a && b && a->grid == b->grid && a->empty == b->empty;
}

/* The input tiles an output subpart needs. */
void *CreateInputGridSubpartWithNeighborhood(void *grid, void *subpart) { return inputSubpart(grid, subpart); }
void *CreateInputGridSubpartWithUnlimitedNeighborhood(void *grid, void *subpart) { return inputSubpart(grid, subpart); }
void *CreateCompleteInputGridSubpartWithNeighborhood(void *grid, void *subpart) { return inputSubpart(grid, subpart); }
void *CreateCompleteInputGridSubpartWithUnlimitedNeighborhood(void *grid, void *subpart) { return inputSubpart(grid, subpart); }
void *CreateInputGridSubpartWithMinMax(void *grid, void *subpart) { return inputSubpart(grid, subpart); }
void *CreateInputGridSubpartWithTransform(void *grid, void *layer, void *subpart, BOOL a, BOOL b) { return inputSubpart(grid, subpart); }
void *CreateCompleteInputGridSubpartWithTransform(void *grid, void *layer, void *subpart, BOOL a, BOOL b) { return inputSubpart(grid, subpart); }
void *CreateInputGridWithTransformSubpartForErosion(void *output, void *input, void *layer, void *subpart) { return inputSubpart(input, subpart); }
void *UpdateGridSubpartWithNeighborhood(void *grid, void *subpart) { return inputSubpart(grid, subpart); }

void *CreateInputGridSubpartForErosion(void *input, void *subpart)
{
	Obj *s = inputSubpart(input, subpart);
	if (s) s->erosion = 1;
	return s;
}

BOOL IsErosionSubpart(void *subpart) { Obj *s = get(subpart, SUBPART); return s && s->erosion; }
BOOL HasGridSubpartWithNeighborhoodToBeUpdated(void *subpart) { return !IsSubpartEmpty(subpart); }
BOOL CanGridSupbartWithNeighborhoodBeConvertedToAccurate(void *subpart) { return get(subpart, SUBPART) != NULL; }
BOOL CanGridSupbartWithMinMaxBeConvertedToAccurate(void *grid, void *subpart) { return get(grid, GRID) && get(subpart, SUBPART); }
BOOL CanCreateTaskWithMinMax(void *grid, void *subpart) { return get(grid, GRID) && get(subpart, SUBPART); }

/* ---- Tasks: they remember the grids they write; these are complete once the task has run ---- */

static Obj *newTask(void *subpart, int outputs, void **grids)
{
	Obj *t;
	int i;
	if (subpart && !get(subpart, SUBPART)) return NULL;
	for (i = 0; i < outputs; i++)
		if (!get(grids[i], GRID)) return NULL;
	if (!(t = make(TASK))) return NULL;
	for (i = 0; i < outputs; i++)
	{
		t->out[i] = grids[i];
		t->out[i]->future = 1.0f;
	}
	return t;
}

static void *task1(void *output, void *subpart) { void *g[1] = { output }; return newTask(subpart, 1, g); }

static void *constantTask(void *output, void *subpart, float value)
{
	Obj *t = task1(output, subpart);
	if (t) { t->hasValue = 1; t->value = value; }
	return t;
}

static void *copyTask(void *output, void *input, void *subpart)
{
	Obj *t = get(input, GRID) ? task1(output, subpart) : NULL;
	if (t) t->source = input;
	return t;
}

void StartTask(void *task)
{
	Obj *t = get(task, TASK), *g;
	int i;
	if (!t || t->started) return;
	t->started = 1;
	for (i = 0; i < 7; i++)
	{
		if (!(g = get(t->out[i], GRID))) continue;
		g->done = g->future = 1.0f;
		g->coarse = t->coarse;
		if (t->iterations > g->iterations && !t->coarse) g->iterations = t->iterations;
		if (t->histogram) g->histogram = 1;
		if (t->hasValue) setValue(g, t->value);
		if (get(t->source, GRID)) { g->min = t->source->min; g->max = t->source->max; }
	}
	if (t->slot) *t->slot = 1;
}

BOOL IsTaskFinished(void *task) { return 1; }
void FinalizeTask(void *task) { StartTask(task); }

void CancelTask(void *task)
{
	Obj *t = get(task, TASK), *g;
	int i;
	for (i = 0; t && !t->started && i < 7; i++)
		if ((g = get(t->out[i], GRID))) g->future = g->done;
}

void DeleteTask(void *task) { CancelTask(task); drop(get(task, TASK)); }
/* A task has no name of its own here. */
char *GetTaskName(void *task) { return copyText(get(task, TASK) ? "Task" : ""); }

/* ---- Generators ---- */

void *CreateConstantGridTask(void *output, void *subpart, float value) { return constantTask(output, subpart, value); }
void *CreateConstantElevationTask(void *output, float elevation, void *subpart) { return constantTask(output, subpart, elevation); }
void *CreateConstantElevationWithMaskTask(void *output, float elevation, void *mask, void *maskLayer, void *subpart) { return task1(output, subpart); }
void *CreatePerlinNoiseTask(void *output, float a, float b, void *mask, void *maskLayer, float f, int octaves, int n, const float *curve, float l, float p, float o, unsigned int seed, unsigned int variant, BOOL absolute, void *subpart) { return task1(output, subpart); }
void *CreateRidgedNoiseTask(void *output, float a, float b, void *mask, void *maskLayer, float f, int octaves, int n, const float *curve, float l, float p, float o, unsigned int seed, unsigned int variant, BOOL absolute, void *subpart) { return task1(output, subpart); }
void *CreateBillowyNoiseTask(void *output, float a, float b, void *mask, void *maskLayer, float f, int octaves, int n, const float *curve, float l, float p, float o, unsigned int seed, unsigned int variant, BOOL absolute, void *subpart) { return task1(output, subpart); }
void *CreateCellularNoiseTask(void *output, float a, float b, void *mask, void *maskLayer, float f, int octaves, int n, const float *curve, float l, int distance, int cell, float p, float jitter, float o, unsigned int seed, unsigned int variant, void *subpart) { return task1(output, subpart); }
void *CreateMandelbrotTask(void *output, float x, float y, float zoom, float height, int iterations, void *subpart) { return task1(output, subpart); }
void *CreateInclinedPlaneTask(void *output, float a, float b, float c, void *subpart) { return task1(output, subpart); }
void *CreateInclinedPlaneWithMaskTask(void *output, void *subpart, float a, void *ma, void *la, float b, void *mb, void *lb, float c, void *mc, void *lc) { return task1(output, subpart); }
void *CreateTranslatedCurveTask(void *output, const float *curve, int n, void *subpart) { return task1(output, subpart); }
void *CreateConeTask(void *output, float radius, float height, void *subpart) { return task1(output, subpart); }
void *CreateCircularSymmetryTask(void *output, float radius, float height, int n, const float *curve, void *subpart) { return task1(output, subpart); }
void *CreateHalfSphereTask(void *output, float radius, float height, void *subpart) { return task1(output, subpart); }
void *CreateHalfSphereWithMaskTask(void *output, void *subpart, float a, void *ma, void *la, float b, void *mb, void *lb) { return task1(output, subpart); }

/* ---- Masks, colour maps, filters ---- */

void *CreateMaskFromHeightTask(void *output, void *input, BOOL invert, float min, float max, void *subpart) { return task1(output, subpart); }
void *CreateMaskFromSlopeTask(void *output, void *input, BOOL invert, float min, float max, void *subpart) { return task1(output, subpart); }
void *CreateMaskFromAngleTask(void *output, void *input, BOOL invert, ValueRange direction, float min, float max, void *subpart) { return task1(output, subpart); }
void *CreateMaskFromCurvatureTask(void *output, void *input, BOOL invert, float min, float max, void *subpart) { return task1(output, subpart); }
void *CreateInvertMaskTask(void *output, void *input, void *subpart) { return task1(output, subpart); }
void *CreateReduceMaskTask(void *output, void *input, void *subpart, float amount) { return task1(output, subpart); }
void *CreateConstantColorMapTask(void *output, void *subpart, ClearValue color) { return task1(output, subpart); }
void *CreateColorMapFromRGBTask(void *output, void *r, void *g, void *b, void *inputLayer, void *outputLayer, void *subpart) { return task1(output, subpart); }
void *CreateFlatNormalMapTask(void *output, void *subpart) { return task1(output, subpart); }
void *CreateNormalMapFromTerrainTask(void *output, void *input, void *subpart) { return get(input, GRID) ? task1(output, subpart) : NULL; }
void *CreateColorMapFromColorRampTask(void *output, void *input, void *subpart, void *layer) { return get(input, GRID) ? task1(output, subpart) : NULL; }
void *CreateTransformColorMapTask(void *output, void *input, void *subpart, void *layer, ClearValue color) { return task1(output, subpart); }
void *CreateColorMapAlphaBlendUsingMaskTask(void *output, void *a, void *b, void *mask, void *subpart, void *la, void *lm, float opacity, BOOL x, BOOL y) { return task1(output, subpart); }
void *CreateAlphaBlendUsingMaskTask(void *output, void *a, void *b, void *mask, void *subpart, void *la, void *lm) { return task1(output, subpart); }
void *CreateComposeGridUsingMaskTask(void *output, void *a, void *b, void *mask, void *subpart, void *la, void *lm, float scale, float offset, BOOL x, BOOL y) { return task1(output, subpart); }
void *CreateApplyRampGridTask(void *output, void *input, void *subpart, float min, float max, int n, const float *curve) { return task1(output, subpart); }
void *CreateChangeSizeGridTask(void *output, void *input, void *subpart, BOOL keepAspect, BOOL interpolate) { return task1(output, subpart); }
void *CreateSmoothGridTask(void *output, void *input, void *subpart, int radius, float strength) { return task1(output, subpart); }
void *CreateApplyScaleAndOffsetGridTask(void *output, void *input, void *subpart, float scale, float offset) { return task1(output, subpart); }
void *CreateApplyMaskDrivenScaleAndOffsetGridTask(void *output, void *input, void *subpart, float s, void *ms, void *ls, float o, void *mo, void *lo) { return task1(output, subpart); }
void *CreateTransformGridTask(void *output, void *input, void *subpart, void *layer, float defaultValue, float offset) { return task1(output, subpart); }
void *CreateComposeSelectHigherTask(void *output, void *a, void *b, void *subpart, void *lb) { return task1(output, subpart); }
void *CreateCopyGridTask(void *output, void *input, void *subpart) { return copyTask(output, input, subpart); }
void *CreateCopyRgbGridTask(void *output, void *input, void *subpart) { return copyTask(output, input, subpart); }

void *CreateSplitColorMapIntoRGBTask(void *red, void *green, void *blue, void *input, void *subpart)
{
	void *g[3] = { red, green, blue };
	return get(input, GRID) ? newTask(subpart, 3, g) : NULL;
}

/* ---- Histograms: available once a histogram task has run ---- */

void *CreateComputeHistogramTask(void *grid, void *subpart, int binCount, float min, float max)
{
	Obj *t = binCount > 0 ? task1(grid, subpart) : NULL;
	if (t) { t->histogram = 1; t->out[0]->willHistogram = 1; }
	return t;
}

BOOL IsHistogramAvailable(void *grid, void *subpart) { Obj *g = get(grid, GRID); return g && g->histogram; }
BOOL WillHistogramBeAvailable(void *grid, void *subpart) { Obj *g = get(grid, GRID); return g && g->willHistogram; }
void GetGridHistogram(void *grid, float *buffer, int size) { if (buffer && size > 0) memset(buffer, 0, size * sizeof(float)); }

/* ---- Iterative simulations: they remember their input and output grids ---- */

static void *newSim(void *input, void **outputs, int count, int width, int height, int seed)
{
	Obj *s;
	int i;
	if (!get(input, GRID) || !(s = make(SIM))) return NULL;
	s->grid = input; s->width = width; s->height = height; s->state = seed;
	for (i = 0; i < count; i++) s->out[i] = get(outputs[i], GRID);
	return s;
}

static void *simTask(void *sim, void *subpart, int iterationCount)
{
	Obj *s = get(sim, SIM), *p = get(subpart, SUBPART), *t;
	int i;
	if (!s || iterationCount < 0 || (subpart && !p) || !(t = make(TASK))) return NULL;
	t->iterations = (float)iterationCount;
	t->coarse = p && p->coarse;
	for (i = 0; i < 7; i++)
		if ((t->out[i] = get(s->out[i], GRID))) t->out[i]->future = 1.0f;
	return t;
}

void *CreateFlowSimulationSimulation(void *input, void *output, void *flow, void *sediment, float rain, void *m1, void *l1, float evaporation, void *m2, void *l2, float strength, int iterations, float timeStep, float scale, int width, int height, int seed)
{
	void *out[3] = { output, flow, sediment };
	return newSim(input, out, 3, width, height, seed);
}

void *CreateHydraulicErosionSimulation(void *input, void *output, void *water, void *sediment, void *flow, void *deposition, void *erosion, float f1, void *m1, void *l1, float f2, void *m2, void *l2, float f3, void *m3, void *l3, float f4, void *m4, void *l4, float f5, void *m5, void *l5, float f6, void *m6, void *l6, BOOL option, float timeStep, float scale, int width, int height, int seed)
{
	void *out[6] = { output, water, sediment, flow, deposition, erosion };
	return newSim(input, out, 6, width, height, seed);
}

void *CreateMountainErosionSimulation(void *input, void *output, float f1, void *m1, void *l1, float f2, void *m2, void *l2, float f3, void *m3, void *l3, float talus, float timeStep, float scale, int width, int height, int seed)
{
	return newSim(input, &output, 1, width, height, seed);
}

void *CreateRockErosionSimulation(void *input, void *output, void *debris, void *erosion, float f1, void *m1, void *l1, float f2, void *m2, void *l2, float f3, void *m3, void *l3, float f4, void *m4, void *l4, float scale, int width, int height, int seed)
{
	void *out[3] = { output, debris, erosion };
	return newSim(input, out, 3, width, height, seed);
}

void *CreateSedimentalSmoothingSimulation(void *input, void *output, float f1, void *m1, void *l1, float f2, void *m2, void *l2, int radius, float timeStep, float scale, int width, int height, int seed)
{
	return newSim(input, &output, 1, width, height, seed);
}

void *CreateFlowSimulationTask(void *sim, void *subpart, int first, int count) { return simTask(sim, subpart, count); }
void *CreateHydraulicErosionTask(void *sim, void *subpart, int first, int count) { return simTask(sim, subpart, count); }
void *CreateMountainErosionTask(void *sim, void *subpart, int first, int count) { return simTask(sim, subpart, count); }
void *CreateRockErosionTask(void *sim, void *subpart, int first, int count) { return simTask(sim, subpart, count); }
void *CreateSedimentalSmoothingTask(void *sim, void *subpart, int first, int count) { return simTask(sim, subpart, count); }

void DeleteFlowSimulationSimulation(void *sim) { drop(get(sim, SIM)); }
void DeleteHydraulicErosionSimulation(void *sim) { drop(get(sim, SIM)); }
void DeleteMountainErosionSimulation(void *sim) { drop(get(sim, SIM)); }
void DeleteRockErosionSimulation(void *sim) { drop(get(sim, SIM)); }
void DeleteSedimentalSmoothingSimulation(void *sim) { drop(get(sim, SIM)); }
/* A refreshed simulation reads its input again: its outputs' iterations start over. */
static void refreshSim(void *sim)
{
	Obj *s = get(sim, SIM), *g;
	int i;
	for (i = 0; s && i < 7; i++)
		if ((g = get(s->out[i], GRID))) g->iterations = 0.0f;
}

void RefreshFlowSimulationSimulation(void *sim) { refreshSim(sim); }
void RefreshHydraulicErosionSimulation(void *sim) { refreshSim(sim); }
void RefreshMountainErosionSimulation(void *sim) { refreshSim(sim); }
void RefreshRockErosionSimulation(void *sim) { refreshSim(sim); }
void RefreshSedimentalSmoothingSimulation(void *sim) { refreshSim(sim); }

/* The simulation is made with the first task, so none yet is no obstacle. */
static BOOL canSim(void *input, void *sim) { return get(input, GRID) && (!sim || get(sim, SIM)); }
BOOL CanCreateFlowSimulationTaskForInput(void *input, void *subpart, void *sim) { return canSim(input, sim); }
BOOL CanCreateHydraulicErosionTaskForInput(void *input, void *subpart, void *sim) { return canSim(input, sim); }
BOOL CanCreateMountainErosionTaskForInput(void *input, void *subpart, void *sim) { return canSim(input, sim); }
BOOL CanCreateRockErosionTaskForInput(void *input, void *subpart, void *sim) { return canSim(input, sim); }
BOOL CanCreateSedimentalSmoothingTaskForInput(void *input, void *subpart, void *sim) { return canSim(input, sim); }
BOOL CanCreateIterativeSimulationTaskForOptionalInput(void *output, void *input, void *layer, void *subpart) { return get(output, GRID) && get(input, GRID); }

/* ---- Import and export: they succeed, reading and writing nothing ---- */

void *CreateLoadGridTask(void *output, const WCHAR **files, int count, float min, float max, BOOL normalize) { return count > 0 ? task1(output, NULL) : NULL; }
void *CreateLoadRawGridTask(void *output, const WCHAR **files, int count, float min, float max, BOOL normalize, unsigned int w, unsigned int h, unsigned char bytes, unsigned int header) { return count > 0 ? task1(output, NULL) : NULL; }
void *CreateLoadColorMapTask(void *output, const WCHAR **files, int count, BOOL option) { return count > 0 ? task1(output, NULL) : NULL; }
void *CreateLoadFromMeshTask(void *output, float cellSize, const WCHAR *file, int axis, float heightScale) { return file ? task1(output, NULL) : NULL; }

void *CreateLoadMultiGridTask(void *o1, void *o2, void *o3, void *o4, const WCHAR **files, int count, float min, float max, BOOL normalize)
{
	void *g[4] = { o1, o2, o3, o4 };
	return count > 0 ? newTask(NULL, 4, g) : NULL;
}

/* The file covers the whole grid. */
int GetSubpartCountCoveredByFile(void *grid, int x, int y, int width, int height, BOOL border) { return get(grid, GRID) ? 1 : 0; }

void GetSubpartsCoveredByFile(void *grid, int x, int y, int width, int height, BOOL border, void **subparts, int count)
{
	if (subparts && count > 0) subparts[0] = CreateSubpartCoveringEntireGrid(grid);
}

static BOOL exported(void *grid, int rows, int *done) { if (!get(grid, GRID)) return 0; *done += rows; return 1; }
BOOL ExportGrid(void *grid, const WCHAR *file, const WCHAR *format, BOOL a, BOOL b, float c, float d, int *done, int *stop, unsigned int flags) { return exported(grid, GetGridHeight(grid), done); }
BOOL ExportPartOfGrid(void *grid, int x, int y, int w, int h, const WCHAR *file, const WCHAR *format, BOOL a, float c, float d, int *done, int *stop, unsigned int flags) { return exported(grid, h, done); }
BOOL ExportRgbGrid(void *grid, const WCHAR *file, const WCHAR *format, BOOL a, int *done, int *stop) { return exported(grid, GetGridHeight(grid), done); }
BOOL ExportPartOfRgbGrid(void *grid, int x, int y, int w, int h, const WCHAR *file, const WCHAR *format, BOOL a, int *done, int *stop) { return exported(grid, h, done); }
BOOL ExportMesh(void *grid, const WCHAR *file, BOOL a, int b, int c, int d, int *done, int *stop, unsigned int flags) { return exported(grid, GetGridHeight(grid), done); }

/* ---- Grid caches on disk ---- */

void *CreateGridCache(void *grid)
{
	Obj *c = get(grid, GRID) ? make(CACHE) : NULL;
	if (c) c->grid = grid;
	return c;
}

void DeleteGridCache(void *cache) { drop(get(cache, CACHE)); }
BOOL CreateGridCacheFile(void *cache, const WCHAR *file) { return get(cache, CACHE) && file; }
BOOL OpenGridCacheFile(void *cache, const WCHAR *file) { return get(cache, CACHE) && file; }
void CloseGridCacheFile(void *cache) { }
void DeleteGridCacheFile(void *cache) { }
long long ComputeCacheFileSize(void *cache) { return 0; }
BOOL SaveGridToCacheFile(void *cache) { return get(cache, CACHE) != NULL; }
BOOL SaveGridSubpartsToCacheFile(void *cache, void **subparts, int count) { return get(cache, CACHE) && count >= 0; }
BOOL LoadGridSubpartFromCacheFile(void *cache, void *subpart, float a, float b, BOOL c, BOOL d, int e) { return get(cache, CACHE) != NULL; }

void *CreateLoadFromCacheTask(void *cache, void *subpart, float min, float max, BOOL a, BOOL b, int level, int *slot)
{
	Obj *c = get(cache, CACHE), *t = c ? task1(c->grid, subpart) : NULL;
	if (t) t->slot = slot;
	return t;
}

/* Nothing is held that could be handed back to save memory. */
BOOL SaveMemory(void **memoryGrid) { *memoryGrid = NULL; return 0; }
int GetAllocatedPieceCount(void) { return gridCount; }
unsigned int GetAllocatedPiecesMemorySize(void) { return (unsigned int)gridBytes; }

/* ---- Native int slots ---- */

int *AllocateInt(void) { return calloc(1, sizeof(int)); }
int GetIntValue(int *slot) { return slot ? *slot : 0; }
void FreeInt(int *slot) { free(slot); }

/* ---- Compute shaders, found by name and counted ---- */

static Obj *findShader(const char *name)
{
	Obj *o;
	for (o = objects; name && o; o = o->next)
		if (o->type == SHADER && !strcmp(o->name, name)) return o;
	return NULL;
}

void *CreateComputeShader(const char *name, const char *source, const char *entryPoint)
{
	Obj *s = findShader(name);
	if (s || !name || !source) return s;
	if ((s = make(SHADER))) s->name = copyText(name);
	return s;
}

void *GetComputeShader(const char *name) { return findShader(name); }
BOOL DoesComputeShaderExist(const char *name) { return findShader(name) != NULL; }
void IncreaseComputeShaderRefCount(const char *name) { Obj *s = findShader(name); if (s) s->refs++; }
void ReleaseComputeShader(const char *name) { Obj *s = findShader(name); if (s && --s->refs <= 0) drop(s); }

void *CreateCustomGpuTask(void *shader, void **inputs, int inputCount, void **outputs, ValueRange *ranges, int rangeCount, float *values, int valueCount, void *subpart, float scale, BOOL a, BOOL b)
{
	int n = rangeCount < 7 ? rangeCount : 7;
	return get(shader, SHADER) && n >= 0 ? newTask(subpart, n, outputs) : NULL;
}

/* ---- Python scripts: they compile and run without error ---- */

void PythonInit(BOOL value) { }
void PythonClose(void) { }
void PythonWorkerThreadStart(void) { }

char *CompilePythonScript(const char *script) { return copyText(""); }
BOOL CanStartPythonTask(void **grids, int count) { return count >= 0; }
void *CreateCopyGridTaskForPython(void *output, void *input) { return copyTask(output, input, NULL); }
void *CreateConstantGridTaskForPython(void *output, float value) { return constantTask(output, NULL, value); }

void *CreateCustomPythonTask(const char *script, void **inputs, const char **inputNames, int inputCount, void **outputs, const char **outputNames, int outputCount, const char **floatInputNames, int floatInputCount, float *floatInputValues, const char **floatOutputNames, int floatOutputCount, const char **fileInputNames, int fileInputCount, const WCHAR **fileInputValues, const char **fileOutputNames, int fileOutputCount)
{
	int n = outputCount < 7 ? outputCount : 7;
	return script && n >= 0 ? newTask(NULL, n, outputs) : NULL;
}

float GetPythonTaskProgress(void *task) { return 1.0f; }
BOOL IsPythonTaskSuccessful(void *task) { return get(task, TASK) != NULL; }
char *GetPythonTaskError(void *task) { return copyText(""); }
void GetPythonTaskOutputFloatValues(void *task, float *values, int count) { if (values && count > 0) memset(values, 0, count * sizeof(float)); }
void GetPythonTaskOutputFileNameValues(void *task, WCHAR **fileNames, int count) { }

/* ---- Profiler sections: nothing is measured ---- */

void ProfilerStart(const char *name) { }
void ProfilerStop(void) { }
