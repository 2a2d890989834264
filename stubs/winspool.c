/* Stand-in for the Windows print spooler (winspool.drv), built as libwinspool.drv.so beside
 * WMWebHelper.exe, with only the functions the program imports. The installed printers are the
 * sub-folders of the folder named by WINSPOOL_DIR (none when it is unset): a folder's name is the
 * printer's name and its path the port. Each document written to a printer is kept as a new file
 * in that printer's folder, holding exactly the bytes written. */
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef struct { char *pDocName, *pOutputFile, *pDatatype; } DOC_INFO_1A;

typedef struct {
    char *pServerName, *pPrinterName, *pShareName, *pPortName, *pDriverName, *pComment, *pLocation;
    void *pDevMode;
    char *pSepFile, *pPrintProcessor, *pDatatype, *pParameters;
    void *pSecurityDescriptor;
    uint32_t Attributes, Priority, DefaultPriority, StartTime, UntilTime, Status, cJobs, AveragePPM;
} PRINTER_INFO_2A;

typedef struct { char folder[4096]; FILE *document; } PRINTER;

static int printer_folder(const char *name, char *folder)
{
    const char *root = getenv("WINSPOOL_DIR");
    struct stat st;
    if (!root || !name || !*name || strchr(name, '/') || !strcmp(name, ".") || !strcmp(name, ".."))
        return 0;
    snprintf(folder, 4096, "%s/%s", root, name);
    return stat(folder, &st) == 0 && S_ISDIR(st.st_mode);
}

int OpenPrinterA(const char *name, PRINTER **handle, void *defaults)
{
    PRINTER *printer = calloc(1, sizeof *printer);
    if (!printer_folder(name, printer->folder)) {
        free(printer);
        *handle = NULL;
        return 0;
    }
    *handle = printer;
    return 1;
}

uint32_t StartDocPrinterA(PRINTER *printer, uint32_t level, DOC_INFO_1A *info)
{
    char path[4200];
    for (uint32_t job = 1; job < 100000; job++) {
        snprintf(path, sizeof path, "%s/%05u.prn", printer->folder, job);
        if ((printer->document = fopen(path, "wbx")) != NULL)
            return job;
    }
    return 0;
}

int WritePrinter(PRINTER *printer, const void *bytes, uint32_t count, uint32_t *written)
{
    *written = printer->document ? fwrite(bytes, 1, count, printer->document) : 0;
    return printer->document && *written == count;
}

int EndDocPrinter(PRINTER *printer)
{
    int ok = printer && printer->document && fclose(printer->document) == 0;
    if (printer)
        printer->document = NULL;
    return ok;
}

int ClosePrinter(PRINTER *printer)
{
    if (!printer)
        return 0;
    if (printer->document)
        fclose(printer->document);
    free(printer);
    return 1;
}

static int by_name(const struct dirent **a, const struct dirent **b) { return strcmp((*a)->d_name, (*b)->d_name); }

int EnumPrintersA(uint32_t flags, const char *name, uint32_t level, unsigned char *buffer, uint32_t size,
                  uint32_t *needed, uint32_t *returned)
{
    const char *root = getenv("WINSPOOL_DIR");
    struct dirent **entries = NULL;
    char folder[4096];
    int count = root ? scandir(root, &entries, NULL, by_name) : 0;
    uint32_t printers = 0, total = 0;
    for (int i = 0; i < count; i++)
        if (printer_folder(entries[i]->d_name, folder)) {
            printers++;
            total += sizeof(PRINTER_INFO_2A) + strlen(entries[i]->d_name) + strlen(folder) + 2;
        }
    *needed = total;
    *returned = 0;
    if (size >= total) {
        PRINTER_INFO_2A *info = (PRINTER_INFO_2A *)buffer;
        char *strings = (char *)(info + printers);
        for (int i = 0; i < count; i++)
            if (printer_folder(entries[i]->d_name, folder)) {
                memset(info, 0, sizeof *info);
                info->pPrinterName = strcpy(strings, entries[i]->d_name);
                strings += strlen(strings) + 1;
                info->pPortName = strcpy(strings, folder);
                strings += strlen(strings) + 1;
                info++;
                (*returned)++;
            }
    }
    for (int i = 0; i < count; i++)
        free(entries[i]);
    free(entries);
    return size >= total;
}
