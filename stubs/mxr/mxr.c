/* Stand-in for the native Zalralix.Toolkit.MXR.dll (a DirectShow video source, a marker tracker and
 * a camera calibrator) that Zalralix.Toolkit.MXRToolKit calls and that can't be had here. Only the
 * entry points the toolkit calls. One capture device, "MXR Stand-in Camera", whose frames (24-bit
 * BGR, bottom-up) show a drifting gradient and a black-bordered white square moving in a circle, at
 * the frame_width, frame_height and frame_rate its XML configuration asks for. The tracker finds
 * dark square regions and compares their insides with each marker's template; the calibrator
 * keeps the size it is set up for, counts the images it is given and how much of the view their
 * dark regions covered.
 * Built into bin/libZalralix.Toolkit.MXR.so by the MXRToolKit project and mapped in by
 * Zalralix.Toolkit.MXRToolKit.dll.config. */
#include <math.h>
#include <stdlib.h>
#include <stdint.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define DEVICE_NAME "MXR Stand-in Camera"
#define DEVICE_PATH "\\\\?\\stand-in#mxr#0"
#define MAX_CONTOURS 64
#define TEMPLATE_SIZE 16
#define WAIT_TIMEOUT 258

/* The layouts Zalralix.Toolkit.MXRToolKit/src/Native.cs declares. */
typedef struct { int xsize, ysize; double mat[3][4]; double dist_factor[4]; } mxrCamera;
typedef struct { int width, height, channels; unsigned char *data; } mxrImage;
typedef struct { int width, height; unsigned char *data; double timestamp; } mxrFrame;
typedef struct { mxrFrame *frame; double width; double confidence; int visible; int contour; double trans[3][4]; } mxrMarker;
typedef struct { int threshold; int count; int box[MAX_CONTOURS][4]; } mxrContour;
typedef struct { int border; } mxrMarkerInfo;
typedef struct { double m[16]; } mxrFrustum;
typedef struct { long long stamp; } MemoryBufferHandle;
struct source { int width, height, running, enabled; double rate; long long start, last; unsigned char *buffer; };
typedef struct { struct source *impl; } DSVL_VideoSource;
/* 392 bytes; the toolkit reads the two coverages at +8 and +16 and the camera at +32. */
typedef struct { int width, height; double coverage_x, coverage_y; int images, pad; mxrCamera camera; unsigned columns, rows; char rest[216]; } CMxrCalibrator;
_Static_assert(sizeof(CMxrCalibrator) == 392, "the toolkit allocates 392 bytes");

/* ---- memory: every block carries its size in front, so arrays can be destroyed element-wise ---- */
static void *alloc(size_t size)
{
	size_t *block = calloc(1, size + 16);
	if (!block) return NULL;
	block[0] = size;
	return (char *)block + 16;
}
static size_t block_size(void *p) { return *(size_t *)((char *)p - 16); }
void DeleteMemory(void *p) { if (p) free((char *)p - 16); }
void delete(void *p) { DeleteMemory(p); }
void *mxr_new(unsigned size) { return alloc(size); } /* ?new@@YAPAXI@Z, by dllentry */
void *NewArray(unsigned size) { return alloc(size); }

static long long now_ms(void)
{
	struct timespec t;
	clock_gettime(CLOCK_MONOTONIC, &t);
	return t.tv_sec * 1000LL + t.tv_nsec / 1000000;
}

/* ---- COM: just enough of the system device enumerator to list the one capture device ---- */
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef struct { uint16_t vt, r1, r2, r3; void *value; void *pad; } VARIANT;
typedef struct { void **vtbl; int index; } object;
static const GUID CLSID_SystemDeviceEnum = { 0x62BE5D10, 0x60EB, 0x11d0, { 0xBD, 0x3B, 0x00, 0xA0, 0xC9, 0x11, 0xCE, 0x86 } };
static const GUID CLSID_VideoInputDeviceCategory = { 0x860BB310, 0x5D01, 0x11d0, { 0xBD, 0x3B, 0x00, 0xA0, 0xC9, 0x11, 0xCE, 0x86 } };

static object *new_object(void **vtbl) { object *o = calloc(1, sizeof(object)); o->vtbl = vtbl; return o; }
static int query(object *o, const GUID *iid, void **out) { *out = NULL; return (int)0x80004002; }
static unsigned add_ref(object *o) { return 1; }
static unsigned release(object *o) { free(o); return 0; }
static uint16_t *wide(const char *s)
{
	size_t n = strlen(s);
	uint16_t *w = calloc(n + 1, 2);
	for (size_t i = 0; i < n; i++) w[i] = (unsigned char)s[i];
	return w;
}
static int wide_equals(const uint16_t *w, const char *s)
{
	while (*s && *w == (unsigned char)*s) { w++; s++; }
	return *w == 0 && *s == 0;
}
static int bag_read(object *o, const uint16_t *name, VARIANT *v, void *log)
{
	const char *value = wide_equals(name, "FriendlyName") ? DEVICE_NAME : wide_equals(name, "DevicePath") ? DEVICE_PATH : NULL;
	if (!value) return (int)0x80070057;
	v->vt = 8; /* VT_BSTR */
	v->value = wide(value);
	return 0;
}
static void *bag_vtbl[] = { query, add_ref, release, bag_read, NULL };
static int moniker_bind_to_storage(object *o, void *ctx, void *left, const GUID *iid, void **out)
{
	*out = new_object(bag_vtbl);
	return 0;
}
static void *moniker_vtbl[] = { query, add_ref, release, NULL, NULL, NULL, NULL, NULL, NULL, moniker_bind_to_storage };
static int enum_next(object *o, unsigned count, void **out, unsigned *fetched)
{
	if (o->index > 0 || count == 0) { if (fetched) *fetched = 0; return 1; }
	o->index++;
	*out = new_object(moniker_vtbl);
	if (fetched) *fetched = 1;
	return 0;
}
static void *enum_vtbl[] = { query, add_ref, release, enum_next };
static int create_class_enumerator(object *o, const GUID *category, void **out, unsigned flags)
{
	*out = NULL;
	if (memcmp(category, &CLSID_VideoInputDeviceCategory, sizeof(GUID))) return 1;
	*out = new_object(enum_vtbl);
	return 0;
}
static void *dev_enum_vtbl[] = { query, add_ref, release, create_class_enumerator };

int CoInitialize(void *reserved) { return 0; }
void CoUninitialize(void) { }
int CoCreateInstance(const GUID *clsid, void *outer, unsigned context, const GUID *iid, void **out)
{
	*out = NULL;
	if (memcmp(clsid, &CLSID_SystemDeviceEnum, sizeof(GUID))) return (int)0x80040154;
	*out = new_object(dev_enum_vtbl);
	return 0;
}
void VariantInit(VARIANT *v) { memset(v, 0, sizeof *v); }
int VariantClear(VARIANT *v) { if (v->vt == 8) free(v->value); memset(v, 0, sizeof *v); return 0; }

/* ---- video source ---- */
static int attribute(const char *config, const char *name, char *out, size_t size)
{
	const char *p = config;
	size_t n = strlen(name);
	while ((p = strstr(p, name))) {
		p += n;
		if (p[0] == '=' && p[1] == '"') {
			size_t i = 0;
			for (p += 2; *p && *p != '"' && i + 1 < size; p++) out[i++] = *p;
			out[i] = 0;
			return 1;
		}
	}
	return 0;
}
static int number(const char *config, const char *name, int fallback)
{
	char value[32];
	return attribute(config, name, value, sizeof value) ? atoi(value) : fallback;
}

DSVL_VideoSource *VideoSourceConstruct(DSVL_VideoSource *s) { s->impl = calloc(1, sizeof(struct source)); return s; }
int VideoSourceBuildGraph(DSVL_VideoSource *s, const char *config)
{
	char name[256];
	struct source *v = s->impl;
	if (attribute(config, "friendly_name", name, sizeof name) && strcmp(name, DEVICE_NAME)) return -1;
	v->width = number(config, "frame_width", 320);
	v->height = number(config, "frame_height", 240);
	v->rate = number(config, "frame_rate", 30);
	if (v->width <= 0 || v->height <= 0 || v->rate <= 0) return -1;
	free(v->buffer);
	v->buffer = malloc((size_t)v->width * v->height * 3);
	return 0;
}
int VideoSourceEnableMemoryBuffer(DSVL_VideoSource *s, unsigned clients, unsigned buffers) { s->impl->enabled = 1; return 0; }
int VideoSourceDisableMemoryBuffer(DSVL_VideoSource *s) { s->impl->enabled = 0; return 0; }
int VideoSourceGetCurrentMediaFormat(DSVL_VideoSource *s, int *w, int *h, double *rate, int *format)
{
	if (!s->impl->buffer) return -1;
	*w = s->impl->width; *h = s->impl->height; *rate = s->impl->rate; *format = 1; /* RGB24 */
	return 0;
}
int VideoSourceRun(DSVL_VideoSource *s)
{
	if (!s->impl->buffer) return -1;
	if (!s->impl->running) { s->impl->start = now_ms(); s->impl->last = -1; }
	s->impl->running = 1;
	return 0;
}
int VideoSourcePause(DSVL_VideoSource *s) { s->impl->running = 0; return 0; }
int VideoSourceStop(DSVL_VideoSource *s, int force) { s->impl->running = 0; return 0; }
static long long frame_index(struct source *v) { return (long long)((now_ms() - v->start) * v->rate / 1000); }
unsigned VideoSourceWaitForNextSample(DSVL_VideoSource *s, int timeout)
{
	struct source *v = s->impl;
	long long until = now_ms() + (timeout < 0 ? 0 : timeout);
	do {
		if (v->running && v->enabled && frame_index(v) > v->last) return 0;
		if (now_ms() < until) usleep(1000);
	} while (now_ms() < until);
	return WAIT_TIMEOUT;
}
static void render(struct source *v, long long t)
{
	int w = v->width, h = v->height, side = h / 3;
	double angle = t * 2 * M_PI / 4000.0;
	int cx = w / 2 + (int)(h / 4 * cos(angle)), cy = h / 2 + (int)(h / 4 * sin(angle));
	for (int y = 0; y < h; y++) {
		unsigned char *row = v->buffer + (size_t)(h - 1 - y) * w * 3;
		for (int x = 0; x < w; x++) {
			int dx = abs(x - cx), dy = abs(y - cy), shade = 128 + (int)((x + t / 20) % 128), red = 383 - shade;
			if (dx < side / 2 && dy < side / 2) shade = red = dx < side / 4 && dy < side / 4 ? 255 : 0;
			row[x * 3] = row[x * 3 + 1] = (unsigned char)shade;
			row[x * 3 + 2] = (unsigned char)red;
		}
	}
}
int VideoSourceCheckoutMemoryBuffer(DSVL_VideoSource *s, MemoryBufferHandle *handle, unsigned char **buffer,
	unsigned *w, unsigned *h, int *format, long long *stamp)
{
	struct source *v = s->impl;
	if (!v->enabled || !v->buffer) return -1;
	v->last = frame_index(v);
	render(v, now_ms() - v->start);
	handle->stamp = v->last;
	*buffer = v->buffer; *w = v->width; *h = v->height; *format = 1; *stamp = now_ms() - v->start;
	return 0;
}
int VideoSourceCheckinMemoryBuffer(DSVL_VideoSource *s, MemoryBufferHandle handle, int force) { return 0; }
int VideoSourceReleaseGraph(DSVL_VideoSource *s) { free(s->impl->buffer); s->impl->buffer = NULL; return 0; }
void *DeleteVideoSource(DSVL_VideoSource *s, unsigned flags)
{
	free(s->impl->buffer);
	free(s->impl);
	if (flags & 1) DeleteMemory(s);
	return s;
}

/* ---- images, frames (marker templates), camera ---- */
mxrImage *ImageConstruct(mxrImage *image) { memset(image, 0, sizeof *image); return image; }
void *DeleteImage(mxrImage *image, unsigned flags)
{
	DeleteMemory(image->data);
	if (flags & 1) DeleteMemory(image);
	return image;
}
mxrFrame *FrameConstruct(mxrFrame *frame) { memset(frame, 0, sizeof *frame); return frame; }
mxrFrame *FrameCopyConstruct(mxrFrame *frame, mxrFrame *other)
{
	*frame = *other;
	if (other->data) {
		frame->data = alloc((size_t)other->width * other->height);
		memcpy(frame->data, other->data, (size_t)other->width * other->height);
	}
	return frame;
}
void FrameDestruct(mxrFrame *frame) { DeleteMemory(frame->data); frame->data = NULL; }
void *DeleteFrames(mxrFrame *frames, unsigned flags)
{
	size_t count = flags & 2 ? block_size(frames) / sizeof(mxrFrame) : 1;
	for (size_t i = 0; i < count; i++) FrameDestruct(frames + i);
	if (flags & 1) DeleteMemory(frames);
	return frames;
}
static int luminance(const unsigned char *data, int channels)
{
	return channels < 3 ? data[0] : (data[0] * 114 + data[1] * 587 + data[2] * 299) / 1000;
}
/* The template is the image in grey, scaled to TEMPLATE_SIZE square. */
int mxrFrameCreateFromImage(mxrFrame *frame, mxrImage *image, double timestamp)
{
	if (!image->data || image->width <= 0 || image->height <= 0 || image->channels <= 0) return 0;
	DeleteMemory(frame->data);
	frame->width = frame->height = TEMPLATE_SIZE;
	frame->data = alloc(TEMPLATE_SIZE * TEMPLATE_SIZE);
	frame->timestamp = timestamp;
	for (int y = 0; y < TEMPLATE_SIZE; y++)
		for (int x = 0; x < TEMPLATE_SIZE; x++) {
			int sx = (2 * x + 1) * image->width / (2 * TEMPLATE_SIZE), sy = (2 * y + 1) * image->height / (2 * TEMPLATE_SIZE);
			frame->data[y * TEMPLATE_SIZE + x] = (unsigned char)luminance(image->data + ((size_t)sy * image->width + sx) * image->channels, image->channels);
		}
	return 1;
}
void mxrCameraDefault(mxrCamera *camera, int width, int height)
{
	memset(camera, 0, sizeof *camera);
	camera->xsize = width;
	camera->ysize = height;
	camera->mat[0][0] = camera->mat[1][1] = width; /* about 53 degrees across */
	camera->mat[0][2] = width / 2.0;
	camera->mat[1][2] = height / 2.0;
	camera->mat[2][2] = 1;
	camera->dist_factor[0] = width / 2.0;
	camera->dist_factor[1] = height / 2.0;
	camera->dist_factor[3] = 1;
}
/* An OpenGL projection (column major) for the camera's intrinsics. */
void mxrFrustumInit(mxrFrustum *f, mxrCamera *c, int width, int height, double nearPlane, double farPlane)
{
	memset(f, 0, sizeof *f);
	f->m[0] = 2 * c->mat[0][0] / width;
	f->m[5] = 2 * c->mat[1][1] / height;
	f->m[8] = 1 - 2 * c->mat[0][2] / width;
	f->m[9] = 2 * c->mat[1][2] / height - 1;
	f->m[10] = -(farPlane + nearPlane) / (farPlane - nearPlane);
	f->m[11] = -1;
	f->m[14] = -2 * farPlane * nearPlane / (farPlane - nearPlane);
}

/* ---- tracker ---- */
/* Finds the bounding boxes of the dark (below threshold), roughly square regions of a BGR image. */
static int find_regions(mxrContour *contours, const unsigned char *image, int w, int h, int channels, int threshold)
{
	unsigned char *seen = calloc((size_t)w * h, 1);
	int *stack = malloc(sizeof(int) * (size_t)w * h);
	contours->count = 0;
	for (int start = 0; start < w * h; start++) {
		if (seen[start] || luminance(image + (size_t)start * channels, channels) >= threshold) continue;
		int top = 0, area = 0, x0 = w, y0 = h, x1 = 0, y1 = 0;
		stack[top++] = start;
		seen[start] = 1;
		while (top) {
			int p = stack[--top], x = p % w, y = p / w;
			area++;
			x0 = x < x0 ? x : x0; x1 = x > x1 ? x : x1; y0 = y < y0 ? y : y0; y1 = y > y1 ? y : y1;
			int next[4] = { x > 0 ? p - 1 : -1, x < w - 1 ? p + 1 : -1, y > 0 ? p - w : -1, y < h - 1 ? p + w : -1 };
			for (int i = 0; i < 4; i++)
				if (next[i] >= 0 && !seen[next[i]] && luminance(image + (size_t)next[i] * channels, channels) < threshold) {
					seen[next[i]] = 1;
					stack[top++] = next[i];
				}
		}
		int bw = x1 - x0 + 1, bh = y1 - y0 + 1;
		if (area >= 64 && bw * 2 >= bh && bh * 2 >= bw && contours->count < MAX_CONTOURS) {
			int *box = contours->box[contours->count++];
			box[0] = x0; box[1] = y0; box[2] = bw; box[3] = bh;
		}
	}
	free(stack);
	free(seen);
	return contours->count;
}
int mxrMarkerImageProc(mxrContour *contours, unsigned char *image, int width, int height, mxrCamera *camera)
{
	return find_regions(contours, image, width, height, 3, contours->threshold);
}
/* Matches every marker's template against the inside of each region found; the best match sets the
 * marker's confidence and its pose (camera axes, distance from the region's size). */
int mxrMarkerTrackMain(mxrMarker **markers, int count, unsigned char *image, int width, int height,
	mxrCamera *camera, int mode, mxrContour *contours, mxrMarkerInfo info)
{
	int found = 0;
	for (int m = 0; m < count; m++) {
		mxrMarker *marker = &(*markers)[m];
		mxrFrame *t = marker->frame;
		marker->visible = 0;
		marker->confidence = 0;
		for (int c = 0; t && t->data && c < contours->count; c++) {
			int *box = contours->box[c];
			double ix = box[0] + box[2] * info.border / 100.0, iy = box[1] + box[3] * info.border / 100.0;
			double iw = box[2] * (100 - 2 * info.border) / 100.0, ih = box[3] * (100 - 2 * info.border) / 100.0;
			long diff = 0;
			for (int y = 0; y < t->height; y++)
				for (int x = 0; x < t->width; x++) {
					int sx = (int)(ix + (x + 0.5) * iw / t->width), sy = (int)(iy + (y + 0.5) * ih / t->height);
					diff += labs(luminance(image + ((size_t)sy * width + sx) * 3, 3) - t->data[y * t->width + x]);
				}
			double confidence = 1 - diff / (255.0 * t->width * t->height);
			if (confidence <= marker->confidence) continue;
			double fx = camera->mat[0][0], fy = camera->mat[1][1], z = fx * marker->width / ((box[2] + box[3]) / 2.0);
			memset(marker->trans, 0, sizeof marker->trans);
			marker->trans[0][0] = marker->trans[1][1] = marker->trans[2][2] = 1;
			marker->trans[0][3] = (box[0] + box[2] / 2.0 - camera->mat[0][2]) * z / fx;
			marker->trans[1][3] = (box[1] + box[3] / 2.0 - camera->mat[1][2]) * z / fy;
			marker->trans[2][3] = z;
			marker->confidence = confidence;
			marker->contour = c;
			marker->visible = 1;
		}
		found += marker->visible;
	}
	return found;
}

/* ---- calibrator ---- */
CMxrCalibrator *CalibratorConstruct(CMxrCalibrator *c) { memset(c, 0, sizeof *c); return c; }
void CalibratorDestruct(CMxrCalibrator *c) { }
void *DeleteCalibrator(CMxrCalibrator *c, unsigned flags)
{
	CalibratorDestruct(c);
	if (flags & 1) DeleteMemory(c);
	return c;
}
void CalibratorSetup(CMxrCalibrator *c, int width, int height)
{
	CalibratorConstruct(c);
	c->width = width;
	c->height = height;
	mxrCameraDefault(&c->camera, width, height);
}
/* Keeps a count of the images and marks which of 16 columns and rows their dark regions covered. */
void CalibratorAddImage(CMxrCalibrator *c, mxrImage *image)
{
	mxrContour regions;
	if (!image->data || c->width <= 0 || c->height <= 0) return;
	c->images++;
	find_regions(&regions, image->data, image->width, image->height, image->channels, 100);
	for (int r = 0; r < regions.count; r++) {
		int *box = regions.box[r];
		for (int i = box[0] * 16 / image->width; i <= (box[0] + box[2] - 1) * 16 / image->width; i++) c->columns |= 1u << i;
		for (int i = box[1] * 16 / image->height; i <= (box[1] + box[3] - 1) * 16 / image->height; i++) c->rows |= 1u << i;
	}
	c->coverage_x = __builtin_popcount(c->columns) / 16.0;
	c->coverage_y = __builtin_popcount(c->rows) / 16.0;
}
